/*
 * Each frame moves or idles the actor from the inspector flag, and calls Emote only when the
 * requested emotion differs.
 */
using UnityEngine;

public class CimematicActorTest : MonoBehaviour {

	public CinematicActor actor;

	public bool Move;
	public float speed;

	public Emotion emotion;

	void Start () {
	
	}


	void Update () {
		if (Move)
		{
			actor.Move(speed);
		}else{
			actor.Idle();
		}

		if (actor.CurrentEmotion != emotion)
		{
			actor.Emote(emotion,1,1,1);
		}
	}
}
