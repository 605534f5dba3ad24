/*
 * Holds every configuration table, keyed by its table id. Initial reads each table's text through
 * the given loader and parses it into its record type; GetDataBase returns the table for an id,
 * or null when no table has that id.
 */
using System;
using System.Collections.Generic;
using DBC;

namespace DBSystem
{
    public class CDataBaseSystem
    {
        public static readonly CDataBaseSystem Instance = new CDataBaseSystem();

        private Dictionary<int, COMMON_DBC> databases = new Dictionary<int, COMMON_DBC>();

        public void Initial(_DATABASE_DEFINE[] defines, Func<string, string> loadResource)
        {
            foreach (_DATABASE_DEFINE define in defines)
            {
                databases[define.StructEnum] = new COMMON_DBC(define.StructType, loadResource(define.FileName));
                LogManager.Log("Loaded " + define.FileName + ": " + databases[define.StructEnum].Dicts.Count + " rows.");
            }
        }

        public COMMON_DBC GetDataBase(int id)
        {
            COMMON_DBC dbc;
            databases.TryGetValue(id, out dbc);
            return dbc;
        }
    }
}
