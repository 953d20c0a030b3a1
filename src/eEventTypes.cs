/*
 * Serializable list of game event identifiers. Each member has an explicit integer value from 0 to
 * 49, so the stored numbers stay the same even if members are reordered.
 */
using Boo.Lang;
using UnityEngine;

[System.Serializable]
public enum eEventTypes
{
	LEVEL_BEGIN = 0,
	LEVEL_END = 1,
	EXPLOSION = 2,
	EXTRA_OBJECT_HIT = 3,
	SHOW_HUD = 4,
	SPAWN_ANIMAL = 5,
	SPAWN_TEXT = 6,
	SCOREBOARD_BEGIN = 7,
	SCOREBOARD_END = 8,
	HUD_UPDATE_DATA = 9,
	ANIMAL_HIT_WHILE_ALIVE = 10,
	ADD_SCORE = 11,
	PLAY_BACKGROUND_MUSIC = 12,
	PLAY_WIN_SOUND = 13,
	MOVE_TO_MENU = 14,
	ENDING_SCOREBOARD = 15,
	LEVEL_COMPLETE_EFFECT = 16,
	STOP_INPUT = 17,
	ZOOM_IN_OUT = 18,
	HUD_UPDATE_SCORE = 19,
	MOVE_TO_NEXT_LEVEL = 20,
	ANIMAL_HIT = 21,
	ANIMAL_DEAD = 22,
	LEVEL_BEGIN_TRANSITION = 23,
	BULLET_SHOT = 24,
	UNLOCKED_WEAPON = 25,
	GAME_OVER = 26,
	ADD_TO_MAX_HEALTH = 27,
	CHANGE_ANIMAL_HEAD_IMAGE = 28,
	CHANGE_BACKGROUND_MUSIC = 29,
	TAKE_DAMAGE = 30,
	GAMEOVER = 31,
	REMOVE_AD_BANNER = 32,
	ANIMAL_HEADSHOT = 33,
	PAUSE_GAME = 34,
	SET_ENEMY_PATH = 35,
	START_LEVEL = 36,
	WAVE_BEGIN = 37,
	WAVE_END = 38,
	PLAYER_EXPLOSION = 39,
	GAIN_GOLD = 40,
	TROPHY_COMPLETE = 41,
	SET_ENEMY_HEALTH = 42,
	SET_ENEMY_ATTACK = 43,
	SET_ENEMY_GOLD = 44,
	HEADSHOT = 45,
	HIT_EXPLOSIVE = 46,
	NEXT_WAVE = 47,
	BOUGHT_MOREWAVES = 48,
	BOUGHT_GOLD = 49,
	/// <summary>
	/// EVENTS_MAX equals the number of members before it (50), which makes it usable as a count of
	/// events.
	/// </summary>
	EVENTS_MAX = 50
}
