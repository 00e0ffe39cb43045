/*
 * Writes CSV and TSV text as resource files beside the test binary, reads them through CSVReader
 * and TSVReader into their static row lists, and checks the rows and fields that come out. The
 * lists are static and shared between tests, so each test empties them before reading and again
 * afterwards. A last test checks that the PoolObj pool hands back a pooled object before it clones
 * a new one from the template.
 */
using System;
using System.IO;
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // J32: CSV/TSV resources read into rows, and the object pool.
    public class J32TableReaderTests : GameTest
    {
        static void WriteResource(string path, string text)
        {
            // The reads below name a file by its path under Resources, without the extension.
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, text);
        }

        [Fact]
        public void CsvAndTsvResourcesAreReadIntoRowsOfFields()
        {
            WriteResource("J32/Table.csv", "1,Taro,太郎\r\n2,Hanako,花子\r\n");
            // The TSV starts with a byte-order mark, uses bare \n line ends, and has a comma
            // inside its first field; the asserts expect the mark gone and the comma kept, since
            // only tabs split fields.
            WriteResource("J32/Names.tsv", "\uFEFFBoy, the first\t男の子\nGirl\t女の子\n");
            CSVReader.csvDatas.Clear();
            TSVReader.tsvDatas.Clear();

            CSVReader.CsvRead("J32/Table");
            TSVReader.TsvRead("J32/Names");

            // Two CRLF-ended lines give two rows, so the trailing line end adds no empty third
            // row.
            Assert.Equal(2, CSVReader.csvDatas.Count);
            Assert.Equal(new[] { "2", "Hanako", "花子" }, CSVReader.csvDatas[1]);
            Assert.Equal(new[] { "Boy, the first", "男の子" }, TSVReader.tsvDatas[0]);
            Assert.Equal("女の子", TSVReader.tsvDatas[1][1]);
            CSVReader.csvDatas.Clear();
            TSVReader.tsvDatas.Clear();
        }

        [Fact]
        public void RepeatedReadsAppend()
        {
            WriteResource("J32/Pair.csv", "a,b\n");
            CSVReader.csvDatas.Clear();
            CSVReader.CsvRead("J32/Pair");
            // Reading the same one-line file twice gives a count of 2, so a read appends rows
            // rather than replacing them.
            CSVReader.CsvRead("J32/Pair");
            Assert.Equal(2, CSVReader.csvDatas.Count);
            CSVReader.csvDatas.Clear();
        }

        public class PooledShot : PoolObj<PooledShot>
        {
            public int Inits;
            /// <summary>
            /// Inits counts Init calls, so a reused object shows 2 and a fresh clone shows 1.
            /// </summary>
            public override void Init() { Inits++; gameObject.SetActive(true); }
            public override void Sleep() { gameObject.SetActive(false); }
        }

        [Fact]
        public void PoolHandsBackSleepingObjectsBeforeMakingNewOnes()
        {
            GameObject original = Host.MakeTemplate("Shot");
            original.AddComponent<PooledShot>();
            PooledShot.Clear();
            PooledShot.SetOriginal(original);

            PooledShot first = PooledShot.Create();
            Assert.Equal("Shot(Clone)", first.name);
            Assert.True(first.gameObject.activeSelf);
            PooledShot.Pool(first);
            Assert.False(first.gameObject.activeSelf);

            // Pool put first to sleep, so Create returns it and runs Init again; the next Create
            // finds nothing sleeping and clones, leaving two PooledShot objects.
            Assert.Same(first, PooledShot.Create());
            Assert.Equal(2, first.Inits);
            PooledShot second = PooledShot.Create();
            Assert.NotSame(first, second);
            Assert.Equal(1, second.Inits);
            Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<PooledShot>().Length);
        }
    }
}
