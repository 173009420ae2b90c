/*
 * Requests the user's artifacts when enabled. The reply is a dash-separated list of integers; its
 * smallest value becomes the player's artifact count, and the raw string is passed to the artifact
 * hall for display.
 */
using System;
using UnityEngine;

public class ArtefactController : MonoBehaviour {
	
	private string userId;
	
	private void	OnEnable(){
		userId = FindObjectOfType<UserId>().userId;
		SocketScript.Instance.GetArtifacts(userId);
		
		SocketScript.Instance.OnResponseArtifacts = delegate(string list) {
			// Example: 3-1-2 yields a count of 1.
			int minValue = int.Parse (list.Split(new[]{'-'})[0]);
			for (int i=0; i<list.Split(new[]{'-'}).Length; i++) {
				int iterValue = int.Parse (list.Split(new[]{'-'})[i]);
				if (iterValue<minValue) {
					minValue = iterValue;
				}
			}
			
			PlayerStat.Instance.CountArtifact = minValue;
			
			GUIManager.Instance.uiItemArtefactHall.UpdateData (list);
		};	
		
	}
	
	
	
	void Update () {
	
	}
}
