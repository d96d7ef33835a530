using UnityEngine;
using Xunit;

public class StartTests : SceneTest
{
    [Fact]
    public void ReadTableGetTurnsRowsIntoJson()
    {
        // CRLF line ends make the last column's type "string\r"; no line end after the last row.
        string table = "desc\tdesc\tdesc\r\nint\tfloat\tstring\r\nID\tscale\tabName\r\n1\t1.5\tpanda\r\n2\t0.8\tbear";

        string[] rows = ReadTable.Get(table);

        Assert.Equal(new[] { "{\"ID\":1,\"scale\":1.5,\"abName\":\"panda\"}", "{\"ID\":2,\"scale\":0.8,\"abName\":\"bear\"}" }, rows);
        var info = JsonUtility.FromJson<CharacterAssetInfo>(rows[0]);
        Assert.Equal((1, 1.5f, "panda"), (info.ID, info.scale, info.abName));
    }

    [Fact]
    public void PgcMainAwakeMountsTheReceiverAndTheMiddleware()
    {
        BuildScene();

        Assert.NotNull(GameObject.Find("HONGRUAN_RECEIVER").GetComponent<HONGRUAN_RECEIVER>());
        Assert.NotNull(GameObject.Find("ControlMiddleware").GetComponent<ControlMiddleware>());
        Assert.Null(GameObject.Find("FaceWnd"));
    }
}
