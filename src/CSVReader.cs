/*
 * Reads a Resources text asset named by musicName line by line and appends each line, split on
 * every comma, as a string array to the shared static csvDatas list, so rows from repeated calls
 * accumulate.
 */
using System;
using System.IO;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;


public static class CSVReader
{

    public  static List<string[]> csvDatas = new List<string[]>();

    public static void CsvRead(string musicName)
    {
        var deviceGamma = (TextAsset)Resources.Load(musicName);
        StringReader reader = new StringReader(deviceGamma.text);

        // Peek returns -1 once the reader is past the last character, which ends the loop.
        while (reader.Peek() > -1)
        {
            string line = reader.ReadLine();
            csvDatas.Add(line.Split(','));
        }
    }
}
