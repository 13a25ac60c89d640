/*
 * Declares an SDataRoot subclass with only an empty public constructor.
 */
using UnityEngine;

public class SDataCharacter : SDataRoot
{
	public SDataCharacter() {}
}
