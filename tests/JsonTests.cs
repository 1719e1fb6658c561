/*
 * Exercises the SimpleJSON node API: typed reads from parsed text, building a JSONClass, writing
 * it back as text and binary, reading missing keys and out-of-range indexes, and escape handling.
 */
using System.IO;
using SimpleJSON;
using Xunit;

public class JsonTests
{
	[Fact]
	public void ParsesReadsBuildsAndWritesBack()
	{
		var json = JSON.Parse("{\"user_id\": 12, \"name\": \"Ann\", \"ok\": true, \"faceUV\": [0.25, -1.5], \"pose\": {\"body\": [1, 2, 3]}}");
		Assert.Equal(12, json["user_id"].AsInt);
		Assert.Equal("Ann", (string)json["name"]);
		Assert.True(json["ok"].AsBool);
		Assert.Equal(-1.5f, json["faceUV"][1].AsFloat);
		Assert.Equal(3, json["pose"]["body"][2].AsInt);
		Assert.Equal(2, json["faceUV"].Count);

		var built = new JSONClass();
		built["0"].AsInt = 12;
		built["1"].AsInt = 34;
		// Values set through AsInt are written back as quoted strings, yet they parse back to ints
		// through AsInt.
		Assert.Equal("{\"0\":\"12\", \"1\":\"34\"}", built.ToString());
		Assert.Equal(34, JSON.Parse(built.ToString())["1"].AsInt);

		var ms = new MemoryStream();
		// The binary form starts with the Class tag and the member count as an Int32, then each
		// key as a length-prefixed string followed by its value's tag and payload; here key "0"
		// carries IntValue 12.
		built.Serialize(new BinaryWriter(ms));
		var r = new BinaryReader(new MemoryStream(ms.ToArray()));
		Assert.Equal((byte)JSONBinaryTag.Class, r.ReadByte());
		Assert.Equal(2, r.ReadInt32());
		Assert.Equal("0", r.ReadString());
		Assert.Equal((byte)JSONBinaryTag.IntValue, r.ReadByte());
		Assert.Equal(12, r.ReadInt32());
	}

	[Fact]
	public void MissingKeyReadsAsNullAndCreatesItselfWhenSet()
	{
		var json = JSON.Parse("{\"a\": \"1\"}");
		// A missing key compares equal to null and casts to a null string. Reading it doesn't add
		// it, so Count stays 1, while setting through it creates both levels.
		Assert.True(json["missing"] == null);
		Assert.Null((string)json["missing"]);
		Assert.Equal(1, json.Count);
		json["missing"]["inner"].AsFloat = 2.5f;
		Assert.Equal(2.5f, json["missing"]["inner"].AsFloat);
		Assert.True(json["a"] == "1");
		Assert.False(json["a"] == "2");
	}

	[Fact]
	public void OutOfRangeReads()
	{
		var array = JSON.Parse("[1, 2]");
		// Out-of-range indexes read as null and give 0 through AsInt, and a numeric index past an
		// object's members also gives null. Assigning past the end appends, so index 99 lands at
		// position 2.
		Assert.True(array[5] == null);
		Assert.True(array[-1] == null);
		Assert.Equal(0, array[5].AsInt);
		Assert.Null(JSON.Parse("{\"a\": 1}")[3]);
		array[99] = "x";
		Assert.Equal("x", (string)array[2]);
	}

	[Theory]
	[InlineData("5", JSONBinaryTag.IntValue)]
	[InlineData("0.5", JSONBinaryTag.FloatValue)]
	[InlineData("true", JSONBinaryTag.BoolValue)]
	[InlineData("Ann", JSONBinaryTag.Value)]
	public void BinaryTagFollowsTheValue(string value, JSONBinaryTag tag)
	{
		var ms = new MemoryStream();
		// The binary tag follows what the string parses as: int, then float, then bool, and
		// otherwise a plain Value.
		new JSONData(value).Serialize(new BinaryWriter(ms));
		Assert.Equal((byte)tag, ms.ToArray()[0]);
	}

	[Fact]
	public void EscapesRoundTrip()
	{
		var json = JSON.Parse("{\"k\\\"ey\": \"a\\\"b\\\\c\\nd\\u0041\"}");
		Assert.Equal("a\"b\\c\ndA", (string)json["k\"ey"]);
		Assert.Equal("{\"k\\\"ey\":\"a\\\"b\\\\c\\ndA\"}", json.ToString());
		Assert.Equal("a\"b\\c\ndA", (string)JSON.Parse(json.ToString())["k\"ey"]);
	}
}
