/*
 * Pages a store list a fixed number of items at a time. Init counts the pages from countItem and
 * countItemOnPage and records the panel's starting local position. NextPage and PrevPage then
 * spring the panel so that the first child of the target page lands where the list started.
 * OnDisable snaps back to page 1 and shifts the panel's clip offset to match. CheckShowHideButton
 * keeps the arrows and the page label in step with currentPage.
 */
using UnityEngine;

public class UIScrollStore : MonoBehaviour 
{
    public UILabel labelPageCount;
    public int countPage;
    /// <summary>
    /// Pages are 1-based. Child index = (page-1)*countItemOnPage; e.g. 7 items, 3 per page gives
    /// countPage 3, and page 3 starts at child 6.
    /// </summary>
    public int currentPage=1;
    public int countItem;
    public int countItemOnPage=3;
    public GameObject buttonNextPage;
    public GameObject buttonPrevPage;
    private float startPosition;
    private float startPositionY;
    public Transform parentItems;
    public UIGrid grid;

    public Vector3 posEnd;

    private void OnEnable()
    {
        // With no children there is nothing to page, so the buttons and the counts are left
        // untouched.
        if (parentItems.childCount == 0) return;
        CheckShowHideButton();
        Init();
    }

    void OnDisable()
    {
        currentPage = 1;
        if (parentItems.childCount > 0)
        {
            // Because currentPage was just reset to 1, the child index is 0, so the panel returns
            // to its start offset by the first child's position.
            posEnd.x = -parentItems.GetChild((currentPage - 1) * (countItem / countPage)).localPosition.x + startPosition;
            posEnd.y = -parentItems.GetChild((currentPage - 1) * (countItem / countPage)).localPosition.y + startPositionY;
            Vector3 before = transform.localPosition;
            Vector3 after = new Vector3(posEnd.x, posEnd.y, transform.localPosition.z);
            transform.localPosition = after;
            Vector3 move = after - before;
            // The clip offset is shifted by the negative of the move, which keeps the clipped area
            // in step with the new panel position.
            Vector2 co = gameObject.GetComponent<UIPanel>().clipOffset;
            co.x -= move.x;
            co.y -= move.y;
            gameObject.GetComponent<UIPanel>().clipOffset = co;
        }
    }

	private void Awake () 
    {
        
	}

    public void Init()
    {
        if(parentItems.childCount>0)
        {
            // Rounds up so that a partial last page counts: 10 items at 3 per page give 4 pages,
            // and 9 items give 3.
            countPage = Mathf.CeilToInt((float)countItem / (float)countItemOnPage);
            if (GUIManager.testVersion)
            {
                Debug.Log("Scroll Store, countPage: "+countPage);
            }
            startPosition = transform.localPosition.x;
            startPositionY = transform.localPosition.y;
            posEnd = transform.localPosition;

            // The target is the start position minus the child's local position, so that child
            // sits where the list began. For example, a child at x 300 with a start of 0 gives x
            // -300.
            posEnd.x = -parentItems.GetChild((currentPage - 1) * (countItem / countPage)).localPosition.x + startPosition;
            posEnd.y = -parentItems.GetChild((currentPage - 1) * (countItem / countPage)).localPosition.y + startPositionY;
            CheckShowHideButton();
            if (grid != null)
            {
                grid.Reposition();
            }

            // To restore a later page, step back one page and let NextPage advance and animate to
            // it, which also refreshes the buttons.
            if (currentPage > 1)
            {
                currentPage--;
                NextPage();
            }
        }
    }

    public void NextPage()
    {
        if (GUIManager.testVersion)
        {
            Debug.Log("scroll store, cur page: "+ currentPage);
        }
        // Nothing to page until Init has counted the pages.
        if (countPage == 0)
            return;

        // On the last page the call does nothing.
        if (currentPage < countPage)
        {
            currentPage++;
            posEnd = transform.localPosition;
            // This is the index of the first item on the new page; for example, page 2 at 3 per
            // page is child 3.
            posEnd.x = -parentItems.GetChild((currentPage - 1) * countItemOnPage).localPosition.x + startPosition;
            posEnd.y = -parentItems.GetChild((currentPage - 1) * countItemOnPage).localPosition.y + startPositionY;
            // SpringPanel moves the panel toward posEnd with strength 8 instead of jumping there.
            SpringPanel.Begin(this.gameObject, posEnd, 8f);
            CheckShowHideButton();
        }
    }

    public void PrevPage()
    {
        if (countPage == 0)
            return;
               
        // On page 1 the call does nothing.
        if (currentPage > 1) 
        {
            currentPage--;
            if (GUIManager.testVersion)
            {
                Debug.Log(currentPage+"   "+parentItems.childCount);
            }
            // A page starts countItemOnPage children after the one before, as in NextPage, also
            // when the child count differs from countItem (a list padded to whole pages).
            if (countItem == parentItems.childCount)
            {
                posEnd.x = -parentItems.GetChild((currentPage - 1) * countItemOnPage).localPosition.x + startPosition;
                posEnd.y = -parentItems.GetChild((currentPage - 1) * countItemOnPage).localPosition.y + startPositionY;                
            }
            else
            {
                posEnd.x = -parentItems.GetChild((currentPage - 1) * countItemOnPage).localPosition.x + startPosition;
                posEnd.y = -parentItems.GetChild((currentPage - 1) * countItemOnPage).localPosition.y + startPositionY;
            }
            SpringPanel.Begin(gameObject, posEnd, 8f);
            CheckShowHideButton();                       
        }
    }


    public void CheckShowHideButton()
    {
        if (parentItems.childCount > 0)
        {
            if (currentPage > 1)
            {
                buttonPrevPage.SetActive(true);
            }
            else
            {
                buttonPrevPage.SetActive(false);
            }

            // The next button is hidden only when currentPage equals countPage exactly.
            if (currentPage == countPage)
            {
                buttonNextPage.SetActive(false);
            }
            else
            {
                buttonNextPage.SetActive(true);
            }

            labelPageCount.text = GetLabelCountPage();
        }
    }


    public string GetLabelCountPage()
    {
        // The localized pieces are joined with no added spaces: the page text, the current page,
        // the "of" text, then the page count.
        return Localization.Get("common_pageof") + currentPage + Localization.Get("hallofame_relic_from") + countPage;
    }
}
