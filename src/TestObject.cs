using UnityEngine;

/// <summary>
/// Empty MonoBehaviour with nothing in its update.
/// </summary>
public class TestObject : MonoBehaviour
{
	// Update is called once per frame
	void Update ()
    {

	}
}
