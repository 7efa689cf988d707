/*
 * Tests the JSON node parser and printer, and JsonSerializer on top of them. A nested text with
 * escapes, several number forms, booleans, arrays and null is parsed, read back through indexers
 * and casts, and printed again; compact printing must give the input back exactly, and indented
 * text must parse to the same tree. The serializer tests cover a write and read round trip, the
 * FormatException on malformed files, and the outcome for text that is not an object.
 */
using System;
using System.IO;
using ni.serialization;
using ni.utils.json;
using Xunit;

namespace Program.Tests
{
	/// <summary>
	/// The JSON nodes as JsonSerializer reads and writes the game's text files.
	/// </summary>
	public class JsonTests
	{
		private const string Nested =
			"{\"name\":\"Tab\\there \\\"quoted\\\" back\\\\slash\\nline \u00e9\"," +
			"\"level\":{\"num\":7,\"ratio\":1.5,\"whole\":1.0,\"big\":-2.5E+3,\"on\":true,\"off\":false}," +
			"\"list\":[1,[2,{}],[],{\"k\":\"v\"}],\"none\":null}";

		[Fact]
		public void ParsePrintRoundTrip()
		{
			JSONObject root = (JSONObject)JSON.Parse(Nested);

			Assert.Equal("Tab\there \"quoted\" back\\slash\nline \u00e9", (string)root["name"]);
			JSONObject level = (JSONObject)root["level"];
			Assert.Equal(7, (int)level["num"]);
			Assert.Equal(1.5f, (float)level["ratio"]);
			// Read through Value to show that the text "1.0" is kept as written, which the exact
			// compact round trip below depends on.
			Assert.Equal("1.0", level["whole"].Value);
			Assert.Equal(-2500f, (float)level["big"]);
			Assert.True((bool)level["on"]);
			Assert.False((bool)level["off"]);
			JSONArray list = (JSONArray)root["list"];
			Assert.Equal(4, list.Count);
			Assert.Equal("v", (string)((JSONObject)list[3])["k"]);
			// Indexing past the four items gives null instead of throwing, as getKey(4) does for
			// the keys.
			Assert.Null(list[4]);
			Assert.True(root.containsKey("none"));
			// A key holding null is found by containsKey but reads as null, exactly like a missing
			// key.
			Assert.Null(root.getValue("none"));
			Assert.Null(root.getValue("missing"));
			// Keys come back in the order they were written.
			Assert.Equal(new[] { "name", "level", "list", "none" }, new[] { root.getKey(0), root.getKey(1), root.getKey(2), root.getKey(3) });
			Assert.Null(root.getKey(4));

			// Compact printing gives the input back; indented text parses to the same tree.
			Assert.Equal(Nested, root.ToString());
			string indented = root.ToString("    ");
			Assert.Contains("\n    \"level\": {\n        \"num\": 7,", indented);
			Assert.Equal(Nested, JSON.Parse(indented).ToString());

			// \u escapes are read; only control characters are written back as \u.
			JSONNode escaped = JSON.Parse("[\"\\u00e9\\u0001\\/\"]");
			Assert.Equal("\u00e9\u0001/", ((JSONArray)escaped)[0].Value);
			Assert.Equal("[\"\u00e9\\u0001/\"]", escaped.ToString());
		}

		[Fact]
		public void SerializerWritesAndReadsBack()
		{
			JsonSerializer writer = new JsonSerializer();
			writer.add("text", "a \"b\"\n");
			writer.add("count", 3);
			writer.add("volume", 0.7f);
			writer.add("sound", true);
			// Adding "count" a second time leaves the value 4 under the key's first position, as
			// getKeys shows below.
			writer.add("count", 4);
			JsonSerializer.Array users = writer.addArray("users");
			users.addItem().add("id", "profile0");
			users.addItem().add("id", "profile1");

			JsonSerializer reader = JsonSerializer.createFromText(writer.serialize());

			Assert.True(reader.validate());
			Assert.Equal("a \"b\"\n", reader.getString("text"));
			Assert.Equal(4, reader.getInt("count"));
			Assert.Equal(0.7f, reader.getFloat("volume"));
			Assert.True(reader.getBool("sound"));
			Assert.Equal(9, reader.getInt("missing", 9));
			Assert.Equal(new[] { "text", "count", "volume", "sound", "users" }, reader.getKeys());
			Assert.Equal(4, reader.getValue("count"));
			JsonSerializer.Array readUsers = reader.getArray("users");
			Assert.Equal(2, readUsers.size());
			Assert.Equal("profile1", readUsers.getItem(1).getString("id"));
			// Serializing what was read gives the writer's text again.
			Assert.Equal(writer.serialize(), reader.serialize());
		}

		[Theory]
		[InlineData("{\"a\": 1,}")]
		[InlineData("{\"a\": 1")]
		[InlineData("{\"a\": \"unterminated}")]
		[InlineData("{\"a\": 01}")]
		[InlineData("{\"a\": tru}")]
		[InlineData("{\"a\": \"\\x\"}")]
		[InlineData("{\"a\": 1} {}")]
		public void MalformedFileThrowsFormatException(string text)
		{
			// create reads from a path, so the text goes through a temporary file, which the
			// finally block removes even when the assertion fails.
			string path = Path.GetTempFileName();
			try
			{
				File.WriteAllText(path, text);
				Assert.Throws<FormatException>(() => JsonSerializer.create(path));
			}
			finally
			{
				File.Delete(path);
			}
		}

		[Fact]
		public void TextThatIsNoObjectFailsAsUnSerializeSays()
		{
			// A top-level array throws, while blank text and "null" load without an exception but
			// fail validate.
			Assert.Throws<InvalidCastException>(() => JsonSerializer.createFromText("[1, 2]"));
			Assert.False(JsonSerializer.createFromText("  \n").validate());
			Assert.False(JsonSerializer.createFromText("null").validate());
		}
	}
}
