/*
 * Draws one debug line with GL immediate mode after a camera renders. DrawLine overwrites a single
 * shared DebugLine, so only the latest line is kept. OnPostRender, which Unity sends to scripts on
 * a camera, redraws it every frame until it is replaced.
 */
using UnityEngine;

public class DebugLine {
	private Vector3 _startPos = Vector3.zero;
	private Vector3 _endPos = Vector3.zero;
	private Color _color;
	
	public void SetDebugLine(Vector3 startPos, Vector3 endPos, Color color)
	{
		_startPos = startPos;
		_endPos = endPos;
		_color = color;
	}
	
	public void Draw()
	{
		GL.Begin(GL.LINES);
		GL.Color(_color);
		GL.Vertex3(_startPos.x, _startPos.y, _startPos.z);
		GL.Vertex3(_endPos.x, _endPos.y, _endPos.z);
		GL.End();
	}
}

public class SCDebug : MonoBehaviour 
{
	private static DebugLine _currentDebugLine;

	public static void DrawLine(Vector3 startPos, Vector3 endPos, Color color)
	{
		// Created lazily on the first call, so nothing is drawn before DrawLine runs.
		if (_currentDebugLine == null)
			_currentDebugLine = new DebugLine();
		_currentDebugLine.SetDebugLine(startPos, endPos, color);
	}
	
	void OnPostRender() {
		if (_currentDebugLine != null)
			_currentDebugLine.Draw();
		
	}

	private static SCDebug _instance;
	public static SCDebug instance 
	{
		get 
		{
			if (_instance == null) 
			{
				// The found object is cached, so the scene is searched only while no instance has
				// been found.
				_instance = FindObjectOfType<SCDebug>();
			}
			return _instance;
		}
	}
}
