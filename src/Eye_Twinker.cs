/*
 * Drives a periodic blink and short single-eye winks on a skinned mesh's blend shapes. Update
 * counts waittime down from TwinkerInterval each cycle. Near the end of the cycle it closes both
 * eyes and then opens them, writing Morphamount to both eye channels. The wink routines set flags
 * that Update reads to override one channel for EyeCloseTime seconds.
 */
using UnityEngine;
using System.Collections;

public class Eye_Twinker : MonoBehaviour 
{

    public GameObject CharacterMorph;
    public SkinnedMeshRenderer CharacterMorpher;
    public bool doEyeTwinker;

    public bool doLTwinker;
    public bool doRTwinker;
    public string TwinkerPercent;
    public string LTwinkerPercent;
    public string RTwinkerPercent;
    public bool SeperateEyes;
    public float TwinkerInterval;
    public float waittime;
    public float Morphamount;
    public float MorphamountSingleEye;
    public bool  OneEyeTwinker;
    public float EyeCloseTime;
    public bool leftEye;
    public bool rightEye;
    public float TwinkerMaximaumWait;
    public float TwinkerMinimumWait;
    public int EyeMorphCannelL;
    public int EyeMorphCannelR;
	// Use this for initialization
	void Start () {
        waittime = TwinkerInterval;
	}
	
	// Update is called once per frame
	void Update () {
        waittime -= Time.deltaTime;
        // When waittime drops to 0.1 or below, the cycle restarts. The thresholds are drawn afresh
        // every frame, so the window edges jitter: closing happens while waittime is at most 1 and
        // above a fresh 0.6–0.9 draw, and opening happens while it is below a fresh 0.4–0.7 draw
        // and at least 0.1.
        if (waittime <= 0.1f)
        {
            waittime = TwinkerInterval;
        }else if(waittime <= 1f && waittime >= Random.Range(0.6f,0.9f)){
            CloseEyes();
        }else if( waittime <= Random.Range(0.7f, 0.4f) && waittime >= 0.1f){
            OpenEyes();
        }
        // Clamping the stored value, and not only the written one, stops repeated CloseEyes or
        // OpenEyes calls from pushing it far past 0 or 100, which would delay the next visible
        // close or open.
        Morphamount = Mathf.Clamp(Morphamount, 0, 100);
        CharacterMorpher.SetBlendShapeWeight(EyeMorphCannelL, Mathf.Clamp(Morphamount, 0, 100));
        CharacterMorpher.SetBlendShapeWeight(EyeMorphCannelR, Mathf.Clamp(Morphamount, 0, 100));
        // A wink closes the flagged eye at the blink's speed while its flag is set.
        if (OneEyeTwinker)
        {
            MorphamountSingleEye = Mathf.Clamp(MorphamountSingleEye + 3000 * Time.deltaTime, 0, 100);
            // These writes come after the shared blink weight, so in a wink frame the flagged
            // channel shows the wink value instead of the blink.
            if (leftEye) CharacterMorpher.SetBlendShapeWeight(EyeMorphCannelL, MorphamountSingleEye);
            if (rightEye) CharacterMorpher.SetBlendShapeWeight(EyeMorphCannelR, MorphamountSingleEye);
        }
	}
    public void CloseEyes()
    {
        // Each call moves the weight by 3000 units per second, capped at 100 per call. At 60
        // frames per second that is 50 per frame, so a full close takes two frames.
        Morphamount += Mathf.Clamp((3000 * Time.deltaTime), 0, 100);
    }
    public void OpenEyes()
    {
        Morphamount -= Mathf.Clamp((3000 * Time.deltaTime), 0, 100);
    }


    public void CloseLeftEye()
    {
        StartCoroutine(CloseLeftEyeRoutine());
    }
    public void CloseRightEye()
    {
        StartCoroutine(CloseRightEyeRoutine());
    }



    public IEnumerator CloseLeftEyeRoutine()
    {
       
        // Resetting to 0 makes each wink ramp closed from fully open, even if an earlier wink left
        // the value at 100.
        MorphamountSingleEye = 0;
        // These flags keep the eye closed for EyeCloseTime seconds and are then cleared.
        OneEyeTwinker = true;
        leftEye = true;
        yield return new WaitForSeconds (EyeCloseTime);
        leftEye = false;
        OneEyeTwinker = false;
        
        
    }
    public IEnumerator CloseRightEyeRoutine()
    {
       
        MorphamountSingleEye = 0;
        OneEyeTwinker = true;
        rightEye = true;
        yield return new WaitForSeconds(EyeCloseTime);
        rightEye = false;
        OneEyeTwinker = false;


    }
}
