/*
 * Evaluates the arithmetic formulas of the attribute templates once the level has been put in
 * place of X, e.g. "100+5*20". The evaluation is handed to System.Data's expression engine.
 */
using System;
using System.Data;
using System.Globalization;

public static class MExpress
{
    private static readonly DataTable table = new DataTable();

    public static float runExpress(string express)
    {
        return Convert.ToSingle(table.Compute(express, string.Empty), CultureInfo.InvariantCulture);
    }
}
