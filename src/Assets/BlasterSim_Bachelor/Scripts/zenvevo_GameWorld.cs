/*
 * Static helpers that search the scene on each call. They read the position and rotation of an
 * object named "3D Offset" that anchors the 3D view, collect or detect charges whose _selected
 * flag is set, and reset charge delays. UpdateChargeDelays writes the default delay from
 * zenvevo_settings, then restarts delay accumulation from the charge connected to the blaster.
 */
using System.Collections.Generic;
using UnityEngine;

public class zenvevo_GameWorld : MonoBehaviour
{


	public static Vector3 GetOffset()
	{
		GameObject obj = GameObject.Find("3D Offset");

		if (obj)
		{
			return obj.transform.position;
		}
		else
		{
			// When the object is missing, callers get Vector3.zero, which places the 3D view at
			// the world origin.
			Debug.LogError("Could not get 3d offset. Please create a new empty object called '3D Offset' and place it where the 3D view of the game is.");
			return Vector3.zero;
		}
	}

	public static Quaternion GetOffsetRotation()
	{
		GameObject obj = GameObject.Find("3D Offset");

		if (obj)
		{
			return obj.transform.rotation;
		}
		else
		{
			Debug.LogError("Could not get 3d offset. Please create a new empty object called '3D Offset' and place it where the 3D view of the game is.");
			return Quaternion.identity;
		}
	}

	public static zenvevo_charge[] GetSelectedCharges()
	{
		Debug.Log("Find all charges in the game world and return them in an array");
		zenvevo_charge[] charges = FindObjectsOfType<zenvevo_charge>();
		List<zenvevo_charge> selectedCharges = new List<zenvevo_charge>();

		for (int i = 0; i < charges.Length; i++)
		{
			if (charges[i]._selected)
			{
				selectedCharges.Add(charges[i]);
			}
		}

		return selectedCharges.ToArray();
	}

	public static bool CheckSelection()
	{
		var charges = FindObjectsOfType<zenvevo_charge>();

		foreach (var charge in charges)
		{
			if (charge._selected)
				return true;
		}

		return false;
	}
	
	public static void UpdateChargeDelays()
	{
		zenvevo_blaster blaster = FindObjectOfType<zenvevo_blaster>();
		zenvevo_settings settings = FindObjectOfType<zenvevo_settings>();
		zenvevo_charge[] charges = FindObjectsOfType<zenvevo_charge>();
		
		// With a selection, only selected charges get the default delay, but every charge's total
		// is cleared so that all totals are rebuilt from the blaster chain.
		if (CheckSelection())
		{
			foreach (zenvevo_charge charge in charges)
			{
				charge._totalDelay = 0;

				//Set the delay for the selected charges to the default
				if(charge._selected)
					charge._delay = settings.GetDelayValue();
			}

		}
		else
		{
			foreach (zenvevo_charge charge in charges)
			{
				charge._totalDelay = 0;
				
				//Set the delay for all charges to the default
				charge._delay = settings.GetDelayValue();
			}
		}

		// The connected charge's total starts as its own delay, and CalculateDelay continues from
		// there.
		if (blaster.GetConnectedCharge() != null)
		{
			blaster.GetConnectedCharge()._totalDelay = blaster.GetConnectedCharge()._delay;
			blaster.GetConnectedCharge().CalculateDelay();
		}

	}

}
