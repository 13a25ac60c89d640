using UnityEngine;

public class Billboard : MonoBehaviour 
{
	// Update is called once per frame
	void Update () 
	{
		// Camera.main is null while no camera is tagged MainCamera.
		if(Camera.main != null)
		{
			transform.LookAt(Camera.main.transform);
			// Keeps only yaw, so the object turns toward the camera without tilting.
			Vector3 euler = transform.rotation.eulerAngles;
			euler.x = euler.z = 0f;
			transform.rotation = Quaternion.Euler(euler);
		}
	}
}
