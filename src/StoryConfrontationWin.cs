/*
 * Holds the per-bubble and per-actor data for a story dialogue scene: DialogData caches the
 * components of one dialog bubble, and StrotyInfoData carries one actor's object, animator and
 * reference records.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public struct DialogData
{
	public GameObject ActorDialogMeg;
	public TypewriterEffect Typewriter;
	public RectTransform RectDialog;
	public Text Txt_Dialog;
	public Text Txt_ActorName;
	public bool Isuse;
	public Image Img_Bg;
	public int LeftorRight;
	/// <summary>
	/// The typewriter, its RectTransform and its Text all come from the Txt_Dialog child; a bubble
	/// starts unused with LeftorRight at 0.
	/// </summary>
	public DialogData(GameObject _ActorDialogMeg)
    {    
	
		ActorDialogMeg = _ActorDialogMeg;
		Typewriter = ActorDialogMeg.transform.Find("Txt_Dialog").GetComponent<TypewriterEffect>();
		RectDialog = Typewriter.GetComponent<RectTransform>();
		Txt_Dialog = Typewriter.GetComponent<Text>();
		Txt_ActorName = UGUITool.GetChildControl<Text>(ActorDialogMeg,"Go_ActorName/Txt_ActorName");
		Img_Bg = UGUITool.GetChildControl<Image>(ActorDialogMeg,"Img_Bg");
		Isuse = false;
		LeftorRight = 0;
	}
}
public class StrotyInfoData
{
	public GameObject HeroGo;
	public RefActor ActorData;
	public Animator HeroAnimator;
	public string DefaultClip;
	public AnimatorOverrideController overrideController;

	public float AimVale;
	public RefStoryMode RefInfo;
	public StrotyInfoData()
	{
		HeroGo = null;
		HeroAnimator = null;
		ActorData = null;
        // Each instance gets its own override controller, so actors do not share clip overrides.
        overrideController = new AnimatorOverrideController();
        DefaultClip = null;
		AimVale = 0f; 
	}
}
