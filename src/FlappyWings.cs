/*
 * Flaps wings by ping-ponging blend shape 0 between 0 and 100 at Multiplier weight units per
 * second while Fly is set, and lets the weight ease back to 0 once Fly is cleared. CloseWings and
 * OpenWings hold the current direction, with one of them true at a time.
 */
using UnityEngine;

public class FlappyWings : MonoBehaviour 
{

    public SkinnedMeshRenderer Morpher;
    public float Multiplier;

    public bool Fly;
    private bool CloseWings;
    private bool OpenWings;
    private float currenttime;

	void Start () 
    {
        CloseWings = true;
        OpenWings = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
	    if (Fly)
	    {
	        if (CloseWings)
	        {
	            // With Multiplier 200, a full close from 0 takes about half a second and a whole
	            // flap about one second.
	            if (Morpher.GetBlendShapeWeight(0) < 100)
	            {
	                Morpher.SetBlendShapeWeight(0, Morpher.GetBlendShapeWeight(0) + Multiplier*Time.deltaTime);
	            }
	            else
	            {
	                CloseWings = false;
	                OpenWings = true;
	            }
	        }
	        // This is not an else branch. In the frame the direction flips to opening, this block
	        // also runs and starts lowering the weight at once.
	        if (OpenWings)
	        {
	            if (Morpher.GetBlendShapeWeight(0) > 0)
	            {
	                Morpher.SetBlendShapeWeight(0, Morpher.GetBlendShapeWeight(0) - Multiplier*Time.deltaTime);
	            }
	            else
	            {
	                CloseWings = true;
	                OpenWings = false;
	            }
	        }
	    }
	    else
	    {
            // With Fly cleared, the direction flags keep their values, so flapping resumes in the
            // same direction when Fly is set again.
            if (Morpher.GetBlendShapeWeight(0) > 0)
            {
                Morpher.SetBlendShapeWeight(0, Morpher.GetBlendShapeWeight(0) - Multiplier * Time.deltaTime);
            }
	    }
	}
}
