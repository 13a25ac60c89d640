/*
 * Enemy character type that adds nothing to Character's loading, attack timing or death handling.
 */
using UnityEngine;

public class Enemy : Character
{
	
}
