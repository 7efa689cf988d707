/*
 * Turns JSON text into a tree of JSONNode objects by recursive descent. Parse creates a Parser
 * whose only state is the text and a cursor that all its methods share. Each parse method starts
 * with the cursor on its first character and leaves it just past what it read. parseValue chooses
 * the method by that first character, and objects and arrays call it again for each member. Every
 * error goes through fail, which turns the cursor into a line and column and throws.
 */
using System;
using System.Globalization;
using System.Text;

namespace ni.utils.json {
	public static class JSON {
		/// <summary>
		/// Parses standard JSON. Empty or blank text, and the text "null", give null. Malformed
		/// text throws FormatException with the line and column of the fault.
		/// </summary>
		public static JSONNode Parse(string json) {
			Parser parser = new Parser(json);
			// Blank text returns null here, because parseValue would fail on an empty input.
			parser.skipWhitespace();
			if (parser.atEnd()) {
				return null;
			}
			JSONNode result = parser.parseValue();
			parser.skipWhitespace();
			// Without this check, "1 2" would parse as 1 and the rest would be ignored.
			if (!parser.atEnd()) {
				parser.fail("Unexpected text after the end");
			}
			return result;
		}

		private class Parser {
			private string myText;
			private int myPos;

			public Parser(string text) {
				myText = text;
			}

			public bool atEnd() {
				return myPos >= myText.Length;
			}

			public void skipWhitespace() {
				while (!atEnd() && (myText[myPos] == ' ' || myText[myPos] == '\t' || myText[myPos] == '\n' || myText[myPos] == '\r')) {
					myPos++;
				}
			}

			public JSONNode parseValue() {
				if (atEnd()) {
					fail("Unexpected end of text");
				}
				char c = myText[myPos];
				switch (c) {
					case '{': return parseObject();
					case '[': return parseArray();
					case '"': return new JSONString(parseString());
					case 't': expectWord("true"); return new JSONBool(true);
					case 'f': expectWord("false"); return new JSONBool(false);
					// A JSON null is returned as a C# null, and objects and arrays store it as a
					// null entry.
					case 'n': expectWord("null"); return null;
				}
				if (c == '-' || (c >= '0' && c <= '9')) {
					return parseNumber();
				}
				fail("Unexpected character '" + c + "'");
				// fail always throws; this return is only there because C# needs every path to
				// return a value.
				return null;
			}

			private JSONObject parseObject() {
				JSONObject result = new JSONObject();
				// Steps past the '{' that parseValue has already seen.
				myPos++;
				skipWhitespace();
				if (peek() == '}') {
					myPos++;
					return result;
				}
				while (true) {
					skipWhitespace();
					// The loop also runs after a comma, so a trailing comma, as in {"a":1,}, fails
					// here.
					if (peek() != '"') {
						fail("Expected a key in quotes");
					}
					string key = parseString();
					skipWhitespace();
					expect(':');
					skipWhitespace();
					// A repeated key replaces the earlier value but keeps its first position, as
					// JSONObject.Add does.
					result.Add(key, parseValue());
					skipWhitespace();
					if (peek() == ',') {
						myPos++;
					} else {
						expect('}');
						return result;
					}
				}
			}

			private JSONArray parseArray() {
				JSONArray result = new JSONArray();
				myPos++;
				skipWhitespace();
				if (peek() == ']') {
					myPos++;
					return result;
				}
				while (true) {
					skipWhitespace();
					// After a comma this needs a value, so a trailing comma, as in [1,], fails in
					// parseValue on the ']'.
					result.Add(parseValue());
					skipWhitespace();
					if (peek() == ',') {
						myPos++;
					} else {
						expect(']');
						return result;
					}
				}
			}

			private string parseString() {
				StringBuilder result = new StringBuilder();
				myPos++;
				while (true) {
					if (atEnd()) {
						fail("Unterminated string");
					}
					// The cursor moves past c first; on an error it steps back, so fail reports
					// the column of the bad character.
					char c = myText[myPos++];
					if (c == '"') {
						return result.ToString();
					}
					if (c < ' ') {
						myPos--;
						fail("Control character in a string");
					}
					if (c != '\\') {
						result.Append(c);
						continue;
					}
					if (atEnd()) {
						fail("Unterminated string");
					}
					char escaped = myText[myPos++];
					switch (escaped) {
						case '"': result.Append('"'); break;
						case '\\': result.Append('\\'); break;
						case '/': result.Append('/'); break;
						case 'b': result.Append('\b'); break;
						case 'f': result.Append('\f'); break;
						case 'n': result.Append('\n'); break;
						case 'r': result.Append('\r'); break;
						case 't': result.Append('\t'); break;
						case 'u':
							int code = 0;
							if (myPos + 4 > myText.Length || !int.TryParse(myText.Substring(myPos, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code)) {
								fail("Wrong \\u escape");
							}
							result.Append((char)code);
							myPos += 4;
							break;
						default:
							myPos--;
							fail("Wrong escape '\\" + escaped + "'");
							break;
					}
				}
			}

			/// <summary>
			/// -?(0|[1-9][0-9]*)(.[0-9]+)?([eE][+-]?[0-9]+)?
			/// </summary>
			private JSONNumber parseNumber() {
				int start = myPos;
				if (peek() == '-') {
					myPos++;
				}
				// A leading 0 takes no more digits, so in "012" only "0" is read and the caller
				// then fails on the '1'.
				if (peek() == '0') {
					myPos++;
				} else if (!skipDigits()) {
					fail("Wrong number");
				}
				if (peek() == '.') {
					myPos++;
					if (!skipDigits()) {
						fail("Wrong number");
					}
				}
				if (peek() == 'e' || peek() == 'E') {
					myPos++;
					if (peek() == '+' || peek() == '-') {
						myPos++;
					}
					if (!skipDigits()) {
						fail("Wrong number");
					}
				}
				// Keeps the exact text, such as "-1.5e3", for JSONNumber.
				return new JSONNumber(myText.Substring(start, myPos - start));
			}

			private bool skipDigits() {
				int start = myPos;
				while (peek() >= '0' && peek() <= '9') {
					myPos++;
				}
				return myPos > start;
			}

			private void expectWord(string word) {
				// A word cut short at the end of the text compares unequal and fails; a letter
				// right after a whole word, as in "truex", is left for the caller to reject.
				if (string.CompareOrdinal(myText, myPos, word, 0, word.Length) != 0) {
					fail("Unexpected word");
				}
				myPos += word.Length;
			}

			private void expect(char c) {
				if (peek() != c) {
					fail(atEnd() ? "Unexpected end of text" : "Expected '" + c + "'");
				}
				myPos++;
			}

			/// <summary>
			/// The character at the position, or '\0' at the end.
			/// </summary>
			private char peek() {
				return atEnd() ? '\0' : myText[myPos];
			}

			public void fail(string message) {
				int line = 1;
				int column = 1;
				for (int i = 0; i < myPos && i < myText.Length; i++) {
					if (myText[i] == '\n') {
						line++;
						column = 1;
					} else {
						column++;
					}
				}
				throw new FormatException("JSON: " + message + " at line " + line + ", column " + column);
			}
		}
	}
}
