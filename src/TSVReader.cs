/*
 * Loads a text asset from Resources by name and appends each of its lines, split on tabs, as one
 * row to a shared static list. This method never clears the list, so repeated calls accumulate
 * rows.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

public static class TSVReader
{
    public static List<string[]> tsvDatas = new List<string[]>();

    public static void TsvRead(string tsvName)
    {
        // TSVファイルをResources.Loadで取得
        TextAsset t = Resources.Load(tsvName) as TextAsset;
        StringReader reader = new StringReader(t.text);

        while (reader.Peek() > -1)
        {
            string line = reader.ReadLine();
            tsvDatas.Add(line.Split('\t'));
        }
       
    }

}
