/*
 * Describes one player table: its name, primary keys and column SQL types.
 */
using UnityEngine;
using System.Collections.Generic;



public class DataDesc
{
    public string tableName = string.Empty;

    public List<string> primaryKeys = new List<string>() ;

    public Dictionary<string, string> columns = new Dictionary<string, string>();
}
