/*
 * Inspector-editable asset that holds the game id and the server's base URL.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ServerSettings", menuName = "Server Settings")]
public class ServerSettings : ScriptableObject
{
    public int gameId = 3;
    public string domain = "http://203.0.113.10/calririo/";
}
