/*
 * Builds a row of page-indicator images from a prefab, colours the current page white and the one
 * left behind black, and wraps around at both ends. LoadElements needs Awake to have run first,
 * since it fills the Elements list created there.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PaginationController : MonoBehaviour 
{
	public Image elementPrefab;
	
	public List<Image> Elements {get; private set;}
	public int CurrentPage{get; private set;}

	void Awake()
	{
		Elements = new List<Image>();
	}

	public void LoadElements(int _size,int _currentPage = 0)
	{
		if(transform.childCount > 0)
		{
			// GetComponentsInChildren includes this transform itself, so it is removed before the
			// children are destroyed. Destroy takes effect later in the frame, but Elements is
			// cleared at once.
			List<Transform> tmp = new List<Transform>(GetComponentsInChildren<Transform>());
			tmp.Remove(transform);
			
			foreach (Transform child in tmp) 
			{
				Destroy(child.gameObject);
			}
			
			Elements.Clear();
		}
		
		for (int i = 0; i < _size; i++) 
		{
			Image element = Instantiate(elementPrefab);
			element.transform.SetParent(transform);
			
			Elements.Add(element);
		}
		
		CurrentPage = _currentPage;

		SelectPage(CurrentPage);
	}

	public void NextPage()
	{
		int nextPage = CurrentPage + 1;

		// Wraps around: with 3 elements, NextPage goes from page 2 to 0, and PreviousPage goes
		// from 0 to 2.
		if(nextPage >= Elements.Count)
		{
			nextPage = 0;
		}

		SetPage(nextPage);
	}

	public void PreviousPage() 
	{
		int previousPage = CurrentPage - 1;

		if(previousPage < 0)
		{
			previousPage = Elements.Count - 1;
		}

		SetPage(previousPage);
	}

	private void SetPage(int _newPage)
	{
		if(_newPage >= 0 && _newPage < Elements.Count)
		{
			DeselectPage(CurrentPage);
			SelectPage(_newPage);
			
			CurrentPage = _newPage;
		}
	}

	private void SelectPage(int _page)
	{
		if(_page >= 0 && _page < Elements.Count)
		{
			Elements[_page].color = Color.white;
		}
	}

	private void DeselectPage(int _page)
	{
		if(_page >= 0 && _page < Elements.Count)
		{
			Elements[_page].color = Color.black;
		}
	}

}
