using UnityEngine;

public class UIItemArtefactHall : MonoBehaviour {

	public string title;

	public int countCollected;

	public int countAllItems;

	public int countCurrentItems;

	public int id;

	public UILabel labelArticatCount;

	public UILabel[] labelsItemsCount;

	public UISprite[] spritesItems;

	public UISprite noArtefact;

	public UISprite[] spritesArtefacts;

	/// <summary>
	/// Takes "-"-separated counts, one per item slot. "2-0-5" gives countCurrentItems 2 and
	/// countCollected 0. It needs a label and a sprite for every part.
	/// </summary>
	public void UpdateData(string artefacts) {
		countCurrentItems = 0;

		// The minimum starts at the first count, so the loop can only lower it.
		int minCount = int.Parse(artefacts.Split('-')[0]);

		//цикл перебирает все текущие предметы

		for (int i = 0; i < artefacts.Split('-').Length; i++) {

			int itemCount = int.Parse(artefacts.Split('-')[i]);


			// Items with a count of zero are dimmed to 0.3 and are not counted as owned.
			if (itemCount == 0)
			{
				labelsItemsCount[i].alpha = 0.3f;
				spritesItems[i].alpha = 0.3f;
			}
			else 
			{
				labelsItemsCount[i].alpha = 1f;
				spritesItems[i].alpha = 1f;

				countCurrentItems++;

			}

			labelsItemsCount[i].text = itemCount.ToString();
			
			//если текущее количество какого либо предмета меньше чем у прежде посчитанного, то минимальное количество
			//артефактов меняется в меньшую сторону
			
			if (itemCount < minCount)
			{
				minCount = itemCount;
			}
			
			


		}

		//В переменной позиция сохраняется количество предметов, которое собрал игрок

		countCollected = minCount;

		

		// The relic icon shows only when every item count is at least 1.
		CheckArtefactIcon(minCount);



	}

	/// <summary>
	/// idArtefact is 1-based. Bumps that label's count, then recomputes everything from the label
	/// texts. Unlike UpdateData, it also writes the result to PlayerStat.CountArtifact.
	/// </summary>
	public void UpdateDataArtefat(int idArtefact)
	{
		idArtefact--;
		countCurrentItems = 0;
		
		//для выдачи предмета увеличивается текст, который отображает количество этого предмета
		
		labelsItemsCount[idArtefact].text = string.Empty + (int.Parse(labelsItemsCount[idArtefact].text) + 1);

		int minCount = int.Parse(labelsItemsCount[0].text);

		//цикл перебирает все текущие предметы
		
		for (int i = 0; i < labelsItemsCount.Length; i++) {
			
			int itemCount = int.Parse(labelsItemsCount[i].text);
			
			if (itemCount == 0)
			{
				labelsItemsCount[i].alpha = 0.3f;
				spritesItems[i].alpha = 0.3f;
			}
			else 
			{
				labelsItemsCount[i].alpha = 1f;
				spritesItems[i].alpha = 1f;
				countCurrentItems++;
				
			}
			
	
		
			//если текущее количество какого либо предмета меньше чем у прежде посчитанного, то минимальное количество
			//артефактов меняется в меньшую сторону
			if (itemCount < minCount)
			{
				minCount = itemCount;
			}
	
			
		}
		
		//В переменной позиция сохраняется количество предметов, которое собрал игрок

		countCollected = minCount;

		Singleton<PlayerStat>.Instance.CountArtifact = countCollected;

		CheckArtefactIcon(minCount);
	}
	
	/// <summary>
	/// Touches only spritesArtefacts[0]; the other entries are left as they are.
	/// </summary>
	public void CheckArtefactIcon (int count)
	{
		spritesArtefacts[0].gameObject.SetActive(false);
		noArtefact.gameObject.SetActive(false);
	
		if (count>0)
		{
		    spritesArtefacts[0].gameObject.SetActive(true);
			labelArticatCount.alpha = 1;
		}
		else 
		{
			noArtefact.gameObject.SetActive(true);
			labelArticatCount.alpha = 0.3f;
		}
	
	}

	public string GetLabelCountPage{

		get {

			// With 3 of 5 items owned, this reads detail text + 3 + from text + 5.
			return Localization.Get("hallofame_relic_detail") + countCurrentItems + Localization.Get("hallofame_relic_from") + countAllItems;
		
		}

	}

	public string labelTitle
	{
		get
		{
			// A title containing this literal is replaced by the hallofame_relic_info text.
			if (title.Contains("Сварливый кот"))
			{return Localization.Get("hallofame_relic_info");}
			return title;
		}
	}
}
