/*
 * Serializable categories of on-screen text, numbered 0 to 7.
 */
using Boo.Lang;
using UnityEngine;

[System.Serializable]
public enum eTextType
{
	SCORE = 0,
	GOLD = 1,
	TIME = 2,
	GAMEALERT = 3,
	ACHIEVEMENT = 4,
	CHALLENGE = 5,
	FEEDBACK = 6,
	POWERUP = 7
}
