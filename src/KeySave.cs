/*
 * Holds PlayerPrefs key names as shared constants so that readers and writers use the same
 * spelling; Gamecontrol uses HighScore and numKill, and SoundControl uses KeySound and KeyMusic.
 */
using UnityEngine;

public class KeySave
{
    public static readonly string HighScore = "HighScore";
    public static readonly string numKill = "numKill";
    //  等级
    public static readonly string InforLevel = "InforLevel";
    //  金币
    public static readonly  string Gold= "Gold";
    public static readonly string KeySound = "KeySound";
    public static readonly string KeyMusic = "KeyMusic";

    public static readonly string DayLogin = "DayLogin";
    public static readonly string numDay = "numDay";
    public static readonly string timeDefense = "timeDefense";
    public static readonly string timeMagic = "timeMagic";

    public static readonly string LevelPlay = "LevelPlay";
    public static readonly string MaxLevel = "MaxLevel";
}
