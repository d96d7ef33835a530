/*
 * Checks two start-up pieces. ReadTable turns a tab-separated table into one JSON object per data
 * row, from text or from a file; the table has three header rows (descriptions, types, names)
 * before the data. JsonUtility reads a row back into a CharacterAssetInfo. The main scene's start
 * mounts the receiver and the middleware and creates no face window.
 */
using UnityEngine;
using Xunit;

public class StartTests : SceneTest
{
    [Fact]
    public void ReadTableTurnsRowsIntoJson()
    {
        // CRLF line ends, an int last column and a line end after the last row.
        string table = "desc\tdesc\tdesc\r\nstring\tfloat\tint\r\nabName\tscale\tID\r\npanda\t1.5\t1\r\nbear\t0.8\t2\r\n";

        string[] rows = ReadTable.Get(table);

        // Values follow the type row: strings are quoted, floats and ints are written bare. The
        // CRLF line ends and the final line end produce no extra or empty row.
        Assert.Equal(new[] { "{\"abName\":\"panda\",\"scale\":1.5,\"ID\":1}", "{\"abName\":\"bear\",\"scale\":0.8,\"ID\":2}" }, rows);
        var info = JsonUtility.FromJson<CharacterAssetInfo>(rows[0]);
        Assert.Equal((1, 1.5f, "panda"), (info.ID, info.scale, info.abName));

        string oneRow = System.IO.Path.GetTempFileName();
        // This table uses LF line ends and a string in its last column, and is read from a file
        // through Read.
        System.IO.File.WriteAllText(oneRow, "desc\tdesc\nint\tstring\nID\ttestAcount\n7\ttester07\n");
        Assert.Equal(new[] { "{\"ID\":7,\"testAcount\":\"tester07\"}" }, ReadTable.Read(oneRow));
    }

    [Fact]
    public void PgcMainAwakeMountsTheReceiverAndTheMiddleware()
    {
        BuildScene();

        Assert.NotNull(GameObject.Find("HONGRUAN_RECEIVER").GetComponent<HONGRUAN_RECEIVER>());
        Assert.NotNull(GameObject.Find("ControlMiddleware").GetComponent<ControlMiddleware>());
        // No FaceWnd exists right after the scene is built.
        Assert.Null(GameObject.Find("FaceWnd"));
    }
}
