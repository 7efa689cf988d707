/*
 * Checks that profile text encrypted by one UserProfile decrypts to the same text in a new
 * instance, so nothing needed for decryption stays in the encrypting object. It also checks that
 * damaged ciphertext is rejected and not silently misread.
 */
using System;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using ni.exceptions;
using ni.serialization;
using ni.user;
using Xunit;

namespace Program.Tests
{
	/// <summary>
	/// UserProfile's encrypt/decrypt (AES through AESEngine, written as hex), as the profile files
	/// are saved and read back on the next start by another UserProfile.
	/// </summary>
	public class UserProfileCryptoTests
	{
		[Fact]
		public void ProfileTextRoundTripsThroughAnotherInstance()
		{
			JsonSerializer profile = new JsonSerializer();
			profile.add("idGenerator", "2");
			// Cyrillic letters and escaped quotes test non-ASCII and JSON escaping through the
			// round trip.
			profile.add("name", "Нефертити \"N\"");
			profile.add("volume", 0.25f);
			string content = profile.serialize();

			string encrypted = new UserProfile().encrypt(content);

			// The output must be whole groups of 32 uppercase hex digits, that is 16-byte AES
			// blocks.
			Assert.Matches(new Regex("^([A-F0-9]{32})+$"), encrypted);
			Assert.DoesNotContain("idGenerator", encrypted);
			string decrypted = new UserProfile().decrypt(encrypted);
			Assert.Equal(content, decrypted);
			Assert.Equal("Нефертити \"N\"", JsonSerializer.createFromText(decrypted).getString("name"));
		}

		[Fact]
		public void DamagedTextFails()
		{
			UserProfile userProfile = new UserProfile();
			string encrypted = userProfile.encrypt("{\"idGenerator\":\"0\"}");

			// Dropping one digit leaves an odd length and lowercase digits are refused, both as
			// IllegalArgumentException. Dropping two keeps valid hex but breaks the block
			// alignment, so the cryptography layer throws.
			Assert.Throws<IllegalArgumentException>(() => userProfile.decrypt(encrypted.Substring(1)));
			Assert.Throws<IllegalArgumentException>(() => userProfile.decrypt(encrypted.ToLower()));
			Assert.ThrowsAny<CryptographicException>(() => userProfile.decrypt(encrypted.Substring(2)));
		}
	}
}
