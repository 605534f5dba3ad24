/*
 * Loads three bottle settings from localized text at startup and keeps them in static fields.
 * Until Initial runs, Max_BottleNum stays 0 and the other two hold their default of 0.
 */
using UnityEngine;
using DBSystem;
using DBC;
using System;

public class DynamicDefine
{
    
    public static int Max_BottleNum = 0;
    public static int Once_BottleNum;
    public static int Gold_Once4Bottle;

    public static void Initial()
    {
        // A non-numeric text throws FormatException, and a null string converts to 0.
        Max_BottleNum = System.Convert.ToInt32(Utility.I18NText("Max_BottleNum"));
        Once_BottleNum = System.Convert.ToInt32(Utility.I18NText("Once_BottleNum"));
        Gold_Once4Bottle = System.Convert.ToInt32(Utility.I18NText("Gold_Once4Bottle"));
    }
}
