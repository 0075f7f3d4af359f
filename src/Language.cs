/*
 * The supported languages, with English first and as the default value.
 */
using UnityEngine;

public enum Language
{
	English,
	Spanish,
	French,
	Italian,
	Portuguese,
	German,
	Turkish,
	Russian,
	ChineseTraditional,
	ChineseSimplified,
	Japanese,
	Korean,
	Vietnamese
}
