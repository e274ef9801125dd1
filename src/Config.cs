/*
 * Reads key/value rows from the "CSV/Config" resource. Each value is written by reflection into
 * the public static field whose name equals the key. Rows without a matching field are skipped.
 * Only int, float and string fields are set, so Init must run before the values are read.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

public class ConfigData<TKey, TValue>
{
	TKey key;
	TValue value;
	public TKey Key { get { return key; } }
	public TValue Value { get { return value; } }
}

public class Config
{
	/// <summary>
	/// True only when TEST_MODE is exactly 1.
	/// </summary>
	public static bool IS_TEST_MODE { get { if (TEST_MODE == 1) return true; else return false; } }

	public static int TEST_MODE;
	public static string CLIENT_VERSION;
	public static string BUILD_VERSION;
	public static float TOWER_ATTACK_SPEED_SKILL_DURATION;
	public static int WAVE_DELAY_SKILL_TURNS;
	public static int BLOCK_RATIO_VALUE_2;
	public static int BLOCK_RATIO_VALUE_4;
	public static int REWARD_ADS_TIMES;
	public static int DESTORY_TOWER_RESTORE_TURNS;
	public static int DEFAULT_CRITICAL_HIT_RATIO;
	public static int REVIEW_CONDITION_COUNT;
	public static int GAME_LIFE_COUNT;
	public static int AUTO_ALIGN_ADS_LIMIT_WAVE;
	public static int WAVE_START_MIN_TOWER_VALUE;
	public static int STAGE1_MIN_TOWER_VALUE;
	public static int BLITZ_MODE_TIME;
	public static int DEFAULT_UNLOCK_MODE_COUNT;
	public static int MIN_ADS_SHOW_TIMES;
	public static int WALL_HP_COUNT;

	static List<ConfigData<string, string>> _list;

	public static void Init()
	{
		_list = CSVReader.Read<ConfigData<string, string>>("CSV/Config");

		for (int i = 0; i < _list.Count; i++)
		{

			var elem = _list[i];
			// The lookup is case-sensitive and finds only fields, so a key must match, for
			// example, GAME_LIFE_COUNT exactly.
			FieldInfo fi = typeof(Config).GetField(elem.Key, BindingFlags.Static | BindingFlags.Public);
			if (fi == null)
				continue;

			if (fi.FieldType == typeof(System.Int32))
			{
				// Convert.ToInt32 uses the current culture and throws on text that is not an
				// integer.
				fi.SetValue(null, Convert.ToInt32(elem.Value));
			}

			if (fi.FieldType == typeof(System.Single))
			{
				// Invariant culture makes "0.5" parse as one half on any device locale.
				fi.SetValue(null, Convert.ToSingle(elem.Value, System.Globalization.CultureInfo.InvariantCulture));
			}
			else if (fi.FieldType == typeof(System.String))
			{
				fi.SetValue(null, elem.Value);
			}
		}
	}
}
