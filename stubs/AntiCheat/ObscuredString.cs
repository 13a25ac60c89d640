// Stand-in for Anti-Cheat Toolkit's ObscuredString: a small working replacement, called members only.
using System;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	// The text is held XORed with its own key; EncryptDecrypt and GetEncrypted use the default key.
	[Serializable]
	public class ObscuredString
	{
		// Key chars 0x10-0x1F: printable ASCII stays printable ASCII, and tabs and newlines
		// become other control chars, never '\r', '\n' or '\0'.
		const string DefaultKey = "\u0013\u001e\u0011\u0017\u001c\u0015\u0012\u001a";

		[SerializeField] string currentCryptoKey;
		[SerializeField] string hiddenValue;

		ObscuredString(string value)
		{
			currentCryptoKey = ((char)System.Random.Shared.Next(1, 0x80)).ToString();
			hiddenValue = Xor(value, currentCryptoKey);
		}

		static string Xor(string value, string key)
		{
			var sb = new StringBuilder(value);
			for (int i = 0; i < sb.Length; i++) sb[i] = (char)(sb[i] ^ key[i % key.Length]);
			return sb.ToString();
		}

		public static string EncryptDecrypt(string value) { return Xor(value, DefaultKey); }

		public string GetEncrypted() { return EncryptDecrypt(ToString()); }

		public override string ToString() { return Xor(hiddenValue, currentCryptoKey); }

		public static implicit operator ObscuredString(string value) { return value == null ? null : new ObscuredString(value); }
		public static implicit operator string(ObscuredString value) { return value is null ? null : value.ToString(); }
		public static bool operator ==(ObscuredString a, string b) { return (string)a == b; }
		public static bool operator !=(ObscuredString a, string b) { return (string)a != b; }
	}
}
