/*
 * Requests the current user's achievements over the socket when enabled and rebuilds the grid from
 * the reply, with one cloned row per record. Each record is a dash-separated string of id, level,
 * progress, maximum and an optional prize. Ids 1 to 4 map to localized names and descriptions.
 * Both OnDisable and the response handler clear the grid's child list, so rows from an earlier
 * reply are removed before new ones are added.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class AchivmentController : MonoBehaviour {
	
	public 	UIGrid				AchivmentGrid;
	public	AchivmentRow		Template;
	public	UIScrollStore		ScrollStore;
	/// <summary>
	/// True from the moment the request is sent until the response handler has finished building
	/// rows.
	/// </summary>
	private bool				sended = false;
	private string				userId;
	
	/// <summary>
	/// Any id other than 1 to 4 falls back to the id's own digits as the name.
	/// </summary>
	private 	string IntToName(int id){
		switch (id) {
			case 1:
				return Localization.Get("hallofame_achieverow_name1");
			case 2:
				return Localization.Get("hallofame_achieverow_name2");
			case 3:
				return Localization.Get("hallofame_achieverow_name3");
			case 4:
				return Localization.Get("hallofame_achieverow_name4");
			default:
				return id.ToString();
		}	
	}	
	/// <summary>
	/// Puts the count between two localized fragments. For example, id 1 with count 20 gives the
	/// desc1 text, then 20, then the desc11 text, joined by spaces.
	/// </summary>
	private 	string IntToDescription(int id, int count){
		switch (id) {
		case 1:
			return Localization.Get("hallofame_achieverow_desc1")+" "+count+" "+Localization.Get("hallofame_achieverow_desc11");
		case 2:
			return Localization.Get("hallofame_achieverow_desc2")+" "+count+" "+Localization.Get("hallofame_achieverow_desc22");
		case 3:
			return Localization.Get("hallofame_achieverow_desc3")+" "+count+" "+Localization.Get("hallofame_achieverow_desc33");
		case 4:
			return Localization.Get("hallofame_achieverow_desc4")+" "+count+" "+Localization.Get("hallofame_achieverow_desc44");
		default:
			return id.ToString();
		}	
	}							
	private void	OnEnable(){
		userId = FindObjectOfType<UserId>().userId;
		SocketScript.Instance.GetAchievements(userId);
		
		sended = true;
		// Assigned after the request is sent; it replaces any earlier handler held by the shared
		// socket instance.
		SocketScript.Instance.OnResponseAchievements = delegate(List<object> list) {
		
			AchivmentGrid.GetChildList().ForEach(x=>Destroy(x.gameObject));
			AchivmentGrid.GetChildList().Clear();
			
			foreach (string item in list) {
				// RemoveEmptyEntries drops empty pieces, so a doubled dash does not shift the
				// field positions.
				string[] fields = item.Split(new char[1] {'-'},StringSplitOptions.RemoveEmptyEntries);
				
				// Records with fewer than four fields produce no row. Example: 2-3-15-20-50 gives
				// the name2 text, level 3, count label 15, slider 15/20 = 0.75, prize 50 and icon
				// ach_2.
				if (fields.Length >= 4) {
					AchivmentRow itemRow = AddChild(AchivmentGrid, Template);
					
					itemRow.Name.text 				= IntToName			(int.Parse(fields[0]));
					itemRow.Description.text 		= IntToDescription	(int.Parse(fields[0]), int.Parse(fields[3]));
					
					itemRow.Level.text				= fields[1];
					itemRow.ProgressCountLabel.text = fields[2];
					itemRow.Progress.value			= (float.Parse(fields[2]))/(float.Parse(fields[3]));
					
					itemRow.PrizeLabel.text			= fields.Length > 4 ? fields[4] : "";		
					itemRow.Icon.spriteName			= "ach_"+fields[0];
				}
			}
			
			// countItem counts every received record, including any skipped above for having too
			// few fields.
			ScrollStore.countItem = list.Count;
			ScrollStore.enabled = true;
			AchivmentGrid.enabled = true;
			sended = false;
		};
	}
	private void	OnDisable(){
		// Destroy is deferred to the end of the frame, so childCount does not shrink while this
		// loop runs.
		for (int i=0; i<AchivmentGrid.transform.childCount;i++) {
			Transform child = AchivmentGrid.transform.GetChild(i);
			Destroy(child.gameObject);
		}
		AchivmentGrid.GetChildList().ForEach (x => Destroy(x.gameObject));
		AchivmentGrid.GetChildList().Clear();
	}
	/// <summary>
	/// Clones the template, parents it under the grid, activates it and resets its local scale to
	/// one.
	/// </summary>
	private AchivmentRow AddChild(UIGrid parent, AchivmentRow instance) {
		GameObject go = Instantiate(instance.gameObject);
		parent.AddChild(go.transform);
		go.SetActive (true);
		go.transform.localScale = Vector3.one;
		return go.GetComponent<AchivmentRow>();
	}
	
	void Update () {
	
	}
}
