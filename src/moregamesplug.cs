/*
 * When pressed, logs a message and opens the publisher's app-store listing, retrying with a web
 * address if that call throws.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Button")]
public class moregamesplug : UIButtonColor
{
	public static void OnPress (bool isPressed)
	{
		// Only the press-down event acts; the release call does nothing.
		if (isPressed)
		{
			print(" More games!");
			try {
				Application.OpenURL("market://search?q=pub:WelbeVel");
			} 

			catch {
				Application.OpenURL("https://play.google.com/store/apps/developer?id=WelbeVel");
			}
		}
        
    }
}
