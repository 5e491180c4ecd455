/*
 * Steps an opening animation made of SWF movie clips in three sections, OP_Start, OP_Middle and
 * OP_End; each section is a child clip reached by moving the root clip to the matching label. Most
 * step methods return false until a watched clip reaches a given label, so a caller polling them
 * each frame moves on only on true. On a match, a step caches child clips and starts, stops or
 * redirects them. The _wait methods watch a child's label, then restart its loop, stop it, or
 * resume or move the section clip. Cached fields are shared across steps, so a step that uses a
 * clip needs the step that caches it to have run first. The start and middle end steps switch the
 * root to the next section.
 */
using UnityEngine;
using System.Collections;
using pumpkin.display;
using pumpkin.swf;

public class uniOpeningMovie : MonoBehaviour 
{
	/// <summary>
	/// OP_StartMC, OP_MiddleMC and OP_EndMC are looked up in Start and refreshed when a section
	/// ends; the other fields start null and are filled by the step that reaches their label.
	/// </summary>
	MovieClip OP_StartMC;
	MovieClip BackGroundMC;
	MovieClip BackObjMC;
	/// <summary>
	/// Yurushito00 and Yurushito01 are reassigned as sections change, so each points to the copy
	/// under whichever section last set it.
	/// </summary>
	MovieClip Yurushito00;
	MovieClip SunFlower_middle;
	MovieClip SunFlower_front;
	MovieClip Yurushito01;
	MovieClip SunFlower_front3;
	MovieClip SunFlower_middle2;
	MovieClip himawari_front_main;
	MovieClip himawari_front_main2;
	MovieClip Map_himawari;
	MovieClip OP_EndMC;
	MovieClip faceclip;

	MovieClip OP_MiddleMC;

	// Use this for initialization
	void Awake()
	{
	}
	
	void Start () 
	{
		// The root is moved to each section label before that section's child is looked up, so
		// each lookup runs while its frame is shown; the last call returns the root to OP_Start so
		// playback begins there.
		gameObject.GetComponent<MovieClipBehaviour>().movieClip.gotoAndStop ("OP_Start");
		OP_StartMC = gameObject.GetComponent<MovieClipBehaviour>().movieClip.getChildByName("OP_StartMC") as MovieClip;

		gameObject.GetComponent<MovieClipBehaviour>().movieClip.gotoAndStop ("OP_Middle");
		OP_MiddleMC = gameObject.GetComponent<MovieClipBehaviour>().movieClip.getChildByName("OP_MiddleMC") as MovieClip;

		gameObject.GetComponent<MovieClipBehaviour>().movieClip.gotoAndStop ("OP_End");
		OP_EndMC = gameObject.GetComponent<MovieClipBehaviour>().movieClip.getChildByName("OP_EndMC") as MovieClip;

		gameObject.GetComponent<MovieClipBehaviour>().movieClip.gotoAndStop ("OP_Start");
	}

	public void isnull()
	{
		MovieClipPlayer.clearEditorContextCache ();
		System.GC.Collect();
	}

	void Btn()
	{

	}

//---------------------------------------------------------------------
// OP-Start

	public bool OPS_Inst1()
	{
		if (OP_StartMC.currentLabel == "OPS_Inst1") 
		{	
			BackGroundMC 			= OP_StartMC.getChildByName("BackGroundMC") 		as MovieClip;
			BackObjMC 				= OP_StartMC.getChildByName("BackObjMC") 			as MovieClip;
			// Background and back object clips are frozen at the first step; OPS_Inst10 plays them
			// again.
			BackGroundMC.stop();
			BackObjMC.stop();
			return true;
		}
		return false;
	}

	public bool OPS_Yurushito00()
	{
		// The first call only caches the child and returns false, so the label test starts on the
		// next call.
		if(Yurushito00 == null){
			Yurushito00 				= OP_StartMC.getChildByName("Yurushito00")		as MovieClip;
			return false;
		}
		// Restarts action2 each time it reaches action2_end, keeping it looping while this step is
		// polled.
		OPS_Yurushito00_wait ();

		if (OP_StartMC.currentLabel == "OPS_Yurushito00") 
		{	
			Yurushito00.gotoAndPlay("action2");
			return true;
		}
		return false;
	}

	public void OPS_Yurushito00_wait()
	{
		if (Yurushito00.currentLabel == "action2_end") {
			Yurushito00.gotoAndPlay("action2");
		}
	}

	public bool OPS_Inst2()
	{
		if (OP_StartMC.currentLabel == "OPS_Inst2") 
		{	
			SunFlower_middle 		= OP_StartMC.getChildByName("SunFlower_middle") 	as MovieClip; 
			SunFlower_middle.stop();
			return true;
		}
		return false;
	}

	public bool OPS_Inst3()
	{
		if (OP_StartMC.currentLabel == "OPS_Inst3") 
		{	
			SunFlower_front 		= OP_StartMC.getChildByName("SunFlower_front") 		as MovieClip;
			SunFlower_front.stop();
			return true;
		}
		return false;
	}

	public bool OPS_Inst4()
	{
		if (OP_StartMC.currentLabel == "OPS_Inst4") 
		{	
			// The root stops here; OPS_Yurushito01 resumes it.
			OP_StartMC.stop ();
			return true;
		}
		return false;
	}

	public bool OPS_Yurushito01()
	{
		// play is called on every poll, which resumes the root after OPS_Inst4. The child is
		// looked up only on the label frame, and a null result means the step tries again next
		// poll.
		OP_StartMC.play ();

		if (OP_StartMC.currentLabel == "OPS_Yurushito01") 
		{	
			Yurushito01				= OP_StartMC.getChildByName("Yurushito01")		as MovieClip;
			
			if(Yurushito01 == null){
				return false;
			}
			Yurushito01.gotoAndPlay("taiki");
			return true;
		}
		return false;
	}

	public void OPS_Yurushito01_wait()
	{
			if (Yurushito01.currentLabel == "taiki_end") {
				Yurushito01.gotoAndPlay("taiki");
			}
	}

	public bool OPS_Inst5()
	{
		if (OP_StartMC.currentLabel == "OPS_Inst5") 
		{	
			SunFlower_front3 		= OP_StartMC.getChildByName("SunFlower_front3") 	as MovieClip;
			SunFlower_front3.stop();
			return true;
		}
		return false;
	}

	public bool OPS_Inst6()
	{
		if (OP_StartMC.currentLabel == "OPS_Inst6") 
		{	
			SunFlower_middle2 		= OP_StartMC.getChildByName("SunFlower_middle2") 	as MovieClip;
			SunFlower_middle2.stop();
			return true;
		}
		return false;
	}

	public bool OPS_Yurushito01_2()
	{
		if (OP_StartMC.currentLabel == "OPS_Yurushito01_2") 
		{	
			// Uses Yurushito01 as cached by OPS_Yurushito01; OPS_Yurushito01_2_wait restarts the
			// loop at loop_end.
			Yurushito01.gotoAndPlay("loop");
			return true;
		}
		return false;
	}

	public void OPS_Yurushito01_2_wait()
	{
		if (Yurushito01.currentLabel == "loop_end") {
			Yurushito01.gotoAndPlay("loop");
		}
	}



	public bool OPS_Inst7()
	{
		if (OP_StartMC.currentLabel == "OPS_Inst7") 
		{	
			// The root waits while the child plays action3; OPS_Inst7_wait resumes the root at
			// action3_end and returns the child to loop.
			OP_StartMC.stop ();
			Yurushito01.gotoAndPlay("action3");
			return true;
		}
		return false;
	}

	public bool OPS_Inst7_wait()
	{
		if (Yurushito01.currentLabel == "action3_end") {
			Yurushito01.gotoAndPlay ("loop");
			OP_StartMC.play ();
			return true;
		}
		return false;
	}
	
	public bool OPS_Inst8()
	{
		if (OP_StartMC.currentLabel == "OPS_Inst8") 
		{	
			Yurushito01.gotoAndPlay("take");
			return true;
		}
		return false;
	}

	public bool OPS_Inst8_wait()
	{
		// When the child reaches TakeCore, the root jumps to its own TakeCore label so the two
		// clips line up; OPS_Inst8_wait2 then returns the child to taiki.
		if (Yurushito01.currentLabel == "TakeCore") 
		{	
			OP_StartMC.gotoAndPlay ("TakeCore");
			return true;
		}
		return false;
	}
	public bool OPS_Inst8_wait2()
	{
		if (Yurushito01.currentLabel == "take_end") 
		{	
			Yurushito01.gotoAndPlay("taiki");
			return true;
		}
		return false;
	}

	public bool OPS_Inst9()
	{
		if (OP_StartMC.currentLabel == "OPS_Inst9") 
		{	
			return true;
		}
		return false;
	}

	public bool OPS_Inst10()
	{
		if (OP_StartMC.currentLabel == "OPS_Inst10") 
		{	
			// Uses clips cached by OPS_Inst1, OPS_Inst5 and OPS_Inst6, so those steps must have
			// matched first or these calls hit null.
			BackObjMC.gotoAndPlay				("Regression");
			SunFlower_middle2.gotoAndPlay		("Regression");
			SunFlower_front3.gotoAndPlay 		("Regression");

			BackGroundMC.gotoAndPlay 		("back_change");
			// A coroutine stops the background, while the OPS_Inst10_wait methods stop the other
			// three clips.
			StartCoroutine(BackGroundMCStop());

			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Each wait returns true once its clip is at Regression_end and stops it there; the OPS_Inst11
	/// waits repeat the same three checks.
	/// </summary>
	public bool OPS_Inst10_wait1()
	{
		if (BackObjMC.currentLabel == "Regression_end") {
			BackObjMC.stop ();
		} else {
			return false;
		}
		return true;
	}

	public bool OPS_Inst10_wait2()
	{
		if (SunFlower_middle2.currentLabel == "Regression_end") {
			SunFlower_middle2.stop ();
		} else {
			return false;
		}
		return true;
	}
	public bool OPS_Inst10_wait3()
	{
		if (SunFlower_front3.currentLabel == "Regression_end") {
			SunFlower_front3.stop ();
		} else {
			return false;
		}
		return true;
	}

	IEnumerator BackGroundMCStop(){
		// Checks once per frame until back_change_end, then stops the background on that label.
		while (BackGroundMC.currentLabel != "back_change_end") {
			yield return null;
		}
		BackGroundMC.stop ();
		yield return null;
	}

	public bool OPS_Inst11()
	{
		// Has no label test, so it passes on the first poll.
		return true;
	}

	public bool OPS_Inst11_wait1()
	{
		if (BackObjMC.currentLabel == "Regression_end") {
			BackObjMC.stop ();
		} else {
			return false;
		}
		return true;
	}
	
	public bool OPS_Inst11_wait2()
	{
		if (SunFlower_middle2.currentLabel == "Regression_end") {
			SunFlower_middle2.stop ();
		} else {
			return false;
		}
		return true;
	}
	public bool OPS_Inst11_wait3()
	{
		if (SunFlower_front3.currentLabel == "Regression_end") {
			SunFlower_front3.stop ();
		} else {
			return false;
		}
		return true;
	}

	public bool OPS_Inst12()
	{
		if (OP_StartMC.currentLabel == "OPS_Inst12") 
		{	
			himawari_front_main = OP_StartMC.getChildByName("himawari_front_main") 	as MovieClip; 
			himawari_front_main.stop();
			return true;
		}
		return false;
	}

	public bool OPS_Inst13()
	{
		if (OP_StartMC.currentLabel == "OPS_Inst13") 
		{	
			himawari_front_main2 = OP_StartMC.getChildByName("himawari_front_main2") 		as MovieClip;
			himawari_front_main2.stop();
			return true;
		}
		return false;
	}

	public bool OPS_Inst14()
	{
		if (OP_StartMC.currentLabel == "OPS_Inst14") 
		{	
			// Both himawari clips cached by OPS_Inst12 and OPS_Inst13 replay Regression, and
			// Yurushito00 is looked up again under OP_StartMC with its face child set to eyes2.
			himawari_front_main.gotoAndPlay("Regression");
			himawari_front_main2.gotoAndPlay("Regression");
			BackObjMC.gotoAndPlay("Regression2");

			Yurushito00			= OP_StartMC.getChildByName("Yurushito00") as MovieClip; 
			Yurushito00.gotoAndPlay("action2");
			faceclip = Yurushito00.getChildByName("face") as MovieClip;
			faceclip.gotoAndPlay("eyes2");
			
			return true;
		}
		return false;
	}

	public bool OPS_Inst14_wait1()
	{
		if (himawari_front_main.currentLabel == "Regression_end") {
			himawari_front_main.stop ();
		} else {
			return false;
		}
		return true;
	}

	public bool OPS_Inst14_wait2()
	{
		if (himawari_front_main2.currentLabel == "Regression_end") {
			himawari_front_main2.stop ();
		} else {
			return false;
		}
		return true;
	}
	public bool OPS_Inst14_wait3()
	{
		if (BackObjMC.currentLabel == "Regression2_end") {
			BackObjMC.stop ();
		} else {
			return false;
		}
		return true;
	}

	public void OPS_Inst14_wait4()
	{
		// The child is looked up again on every call instead of using the cached field.
		Yurushito00			= OP_StartMC.getChildByName("Yurushito00") as MovieClip; 
		if (Yurushito00.currentLabel == "action3_end") {
			Yurushito00.gotoAndPlay ("action3");
		}
	}

	public void OPS_Inst14_wait5()
	{
		Yurushito00			= OP_StartMC.getChildByName("Yurushito00") 	as MovieClip;
		faceclip = Yurushito00.getChildByName("face") as MovieClip;
		// Restarts eyes2 at its end label, keeping the face animating while this is polled.
		if (faceclip.currentLabel == "eyes2_end") {
			faceclip.gotoAndPlay ("eyes2");
		}
	}

	public bool OPS_Inst15()
	{
		if (OP_StartMC.currentLabel == "OPS_Inst15") 
		{	
			OP_StartMC.stop();
			return true;
		}
		return false;
	}

	public bool OPS_Inst16()
	{
		// As in OPS_Yurushito01, play on every poll resumes the root after OPS_Inst15; at
		// OPS_Inst16 the root stops again until OPS_Inst16_wait sees action4 end.
		OP_StartMC.play();
		if (OP_StartMC.currentLabel == "OPS_Inst16") 
		{	
			OP_StartMC.stop();
			Yurushito00			= OP_StartMC.getChildByName("Yurushito00") 	as MovieClip; 
			Yurushito00.gotoAndPlay("action4");
			return true;
		}
		return false;
	}

	public bool OPS_Inst16_wait()
	{
		if (Yurushito00.currentLabel == "action4_end") 
		{	
			Yurushito00.stop();
			OP_StartMC.play();
			return true;
		}
		return false;
	}

	public bool OPS_end()
	{
		if (OP_StartMC.currentLabel == "OPS_end") {
			// Stops the start section and moves the root to OP_Middle, refreshing OP_MiddleMC for
			// the middle steps.
			OP_StartMC.stop ();
			gameObject.GetComponent<MovieClipBehaviour>().movieClip.gotoAndStop ("OP_Middle");
			OP_MiddleMC = gameObject.GetComponent<MovieClipBehaviour>().movieClip.getChildByName("OP_MiddleMC") as MovieClip;

			return true;
		}
		return false;
	}

//---------------------------------------------------------------------
// OP-Middle

	public bool OPM_Init()
	{
		// Looked up again on each call; the step returns false until the section clip and both
		// children exist, so it can be polled right after OPS_end.
		OP_MiddleMC = gameObject.GetComponent<MovieClipBehaviour>().movieClip.getChildByName("OP_MiddleMC") as MovieClip;
		if(OP_MiddleMC == null){
			return false;
		}
		Map_himawari 			= OP_MiddleMC.getChildByName("Map_himawari") 		as MovieClip;
		Yurushito01 			= OP_MiddleMC.getChildByName("Yurushito01") 		as MovieClip;

		if (Yurushito01 != null && Map_himawari != null) {
			Map_himawari.stop();
			Yurushito01.gotoAndPlay("taiki");
			return true;
		}
		return false;
	}

	public bool OPM_Inst1()
	{
		if (OP_MiddleMC.currentLabel == "OPM_Inst1") 
		{	
			Map_himawari.stop();
			Yurushito01.gotoAndPlay	("taiki");
			// Map_himawari replays Regression while Yurushito01 idles on taiki; OPM_Inst1_wait
			// stops the map at Regression_end.
			Map_himawari.gotoAndPlay	("Regression");
			return true;
		}
		return false;
	}

	public bool OPM_Inst1_wait()
	{
		if (Map_himawari.currentLabel == "Regression_end") {
				Map_himawari.stop();
			return true;
		}
		return false;
	}
	
	public bool OPM_end()
	{
		if (OP_MiddleMC.currentLabel == "OPM_end") {
			OP_MiddleMC.stop ();
			// Moves the root to OP_End and refreshes OP_EndMC for the end steps.
			gameObject.GetComponent<MovieClipBehaviour>().movieClip.gotoAndStop ("OP_End");	
			OP_EndMC = gameObject.GetComponent<MovieClipBehaviour>().movieClip.getChildByName("OP_EndMC") as MovieClip;

			return true;
		}
		return false;
	}

//---------------------------------------------------------------------
// OP_End

	public bool OPE_Init()
	{
		// Passes only if an earlier step has set Yurushito00; no lookup happens here.
		if(Yurushito00 != null){
			return true;
		}
		return false;
	}

	public bool OPE_Inst1()
	{
		if (OP_EndMC.currentLabel == "OPE_Inst1") 
		{	
			// Yurushito00 now points to the child under OP_EndMC, held on wait until OPE_Inst2
			// plays Pose.
			Yurushito00			= OP_EndMC.getChildByName("Yurushito00") 	as MovieClip; 
			Yurushito00.gotoAndStop("wait");
			return true;
		}
		return false;
	}

	public bool OPE_Inst2()
	{
		if (OP_EndMC.currentLabel == "OPE_Inst2") 
		{	
			Yurushito00.gotoAndPlay("Pose");
			return true;
		}
		return false;
	}

	public bool OPE_Inst2_wait()
	{
		if (Yurushito00.currentLabel == "Pose_end") {
			Yurushito00.stop();
			return true;
		}
		return false;
	}
	
	public bool OPE_end()
	{
		if (OP_EndMC.currentLabel == "OPE_end") {
			// Stops the end section on its last label; no step here moves the root any further.
			OP_EndMC.stop ();		
			return true;
		}
		return false;
	}
}
