// Stand-in for Anti-Cheat Toolkit's ObscuredFloat: a small working replacement, called members only.
using System;
using UnityEngine;
using CodeStage.AntiCheat.Detectors;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	// The value's bits are held XORed with its own key; fakeValue is the plain decoy.
	[Serializable]
	public struct ObscuredFloat
	{
		[SerializeField] int currentCryptoKey;
		[SerializeField] int hiddenValue;
		[SerializeField] float fakeValue;
		[SerializeField] bool inited;

		ObscuredFloat(float value)
		{
			currentCryptoKey = System.Random.Shared.Next(1, int.MaxValue);
			hiddenValue = BitConverter.SingleToInt32Bits(value) ^ currentCryptoKey;
			fakeValue = value;
			inited = true;
		}

		float Decrypt()
		{
			float value = BitConverter.Int32BitsToSingle(hiddenValue ^ currentCryptoKey);
			if (inited && !value.Equals(fakeValue)) ObscuredCheatingDetector.OnCheat();
			return value;
		}

		public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
		public static implicit operator float(ObscuredFloat value) { return value.Decrypt(); }
		public override string ToString() { return Decrypt().ToString(); }
	}
}
