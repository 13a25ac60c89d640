// Stand-in for Anti-Cheat Toolkit's ObscuredInt: a small working replacement, called members only.
using System;
using UnityEngine;
using CodeStage.AntiCheat.Detectors;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	// The value is held XORed with its own key; fakeValue is the plain decoy a memory editor would find.
	[Serializable]
	public struct ObscuredInt
	{
		[SerializeField] int currentCryptoKey;
		[SerializeField] int hiddenValue;
		[SerializeField] int fakeValue;
		[SerializeField] bool inited;

		ObscuredInt(int value)
		{
			currentCryptoKey = System.Random.Shared.Next(1, int.MaxValue);
			hiddenValue = value ^ currentCryptoKey;
			fakeValue = value;
			inited = true;
		}

		int Decrypt()
		{
			int value = hiddenValue ^ currentCryptoKey;
			if (inited && value != fakeValue) ObscuredCheatingDetector.OnCheat();
			return value;
		}

		public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
		public static implicit operator int(ObscuredInt value) { return value.Decrypt(); }
		public static ObscuredInt operator ++(ObscuredInt value) { return value.Decrypt() + 1; }
		public override string ToString() { return Decrypt().ToString(); }
	}
}
