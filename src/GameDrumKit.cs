/*
 * Keeps a scene-wide Instance holding the drum clips and the kit's sound buttons, and keeps the
 * screen awake while the kit is open.
 */
using UnityEngine;

public class GameDrumKit : MonoBehaviour
{
   public static GameDrumKit Instance;

   public AudioClip[] drumSounds;

   public SoundButtonDrumKit[] soundButtonsAll;

   private void Awake()
   {
	   Instance = this;
	   Screen.sleepTimeout = SleepTimeout.NeverSleep;
   }

   //easy drum kit
   public AudioClip[] GetSoundsByType(ButtonType type)
   {
	   return drumSounds;
   }
   void StopAllSounds()
   {
	   foreach (var item in soundButtonsAll)
	   {
		   if (item.playLoopFlag)
		   {
			   item.StopLoopSound();
		   }
	   }
   }
}
