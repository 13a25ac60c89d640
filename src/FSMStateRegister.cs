/*
 * Collects the names of state classes nested in a given type into a serialized list, alongside a
 * configurable initial state name.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FSMStateRegister : MonoBehaviour {
	
	public string _initState = string.Empty;

	[HideInInspector]
	[SerializeField]
	public List<string> States = new List<string>();
	
	public void SetRegisterState(Type type)
	{
		Type[] nestedTypes = type.GetNestedTypes();
		
		for(int idx = 0; idx < nestedTypes.Length; idx++)
		{
			// Only direct subclasses of FiniteStateRoot count; deeper subclasses are skipped.
			// Nothing checks for duplicates, so repeated calls add the names again.
			if(nestedTypes[idx] != null && nestedTypes[idx].BaseType == typeof(FiniteStateRoot)) {
				States.Add(nestedTypes[idx].ToString());
			}
		}
	}
	
	public void SetRegisterState(string typeName)
	{
		// Type.GetType returns null for a name it cannot resolve, and the call below then throws.
		Type type = Type.GetType(typeName);
		
		SetRegisterState(type);
	}
}
