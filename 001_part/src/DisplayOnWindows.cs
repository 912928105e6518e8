/*
 * Hides its GameObject at startup everywhere except the Windows editor and player.
 */
using UnityEngine;

public class DisplayOnWindows : MonoBehaviour
{
		
	void Start ()
	{
		if(Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.WindowsPlayer)
        {
				gameObject.SetActive(false);
        }
	}
}
