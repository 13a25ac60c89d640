// Stand-in for Anti-Cheat Toolkit's ObscuredBool: a small working replacement, called members only.
using System;
using UnityEngine;
using CodeStage.AntiCheat.Detectors;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	// The value is held as 0 or 1 XORed with its own key; fakeValue is the plain decoy.
	[Serializable]
	public struct ObscuredBool
	{
		[SerializeField] int currentCryptoKey;
		[SerializeField] int hiddenValue;
		[SerializeField] bool fakeValue;
		[SerializeField] bool inited;

		ObscuredBool(bool value)
		{
			currentCryptoKey = System.Random.Shared.Next(2, int.MaxValue);
			hiddenValue = (value ? 1 : 0) ^ currentCryptoKey;
			fakeValue = value;
			inited = true;
		}

		bool Decrypt()
		{
			bool value = (hiddenValue ^ currentCryptoKey) != 0;
			if (inited && value != fakeValue) ObscuredCheatingDetector.OnCheat();
			return value;
		}

		public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
		public static implicit operator bool(ObscuredBool value) { return value.Decrypt(); }
	}
}
