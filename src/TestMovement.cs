/*
 * Tracks the bounding box of all objects tagged Alien and draws it as white gizmo lines in the
 * editor. The list is collected in Start and rebuilt on the next Update after another script sets
 * someGotDestroyed. Each Update then recomputes the extremes from the list and removes destroyed
 * entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class TestMovement : MonoBehaviour {
	
	private float mostLeftPos, mostRightPos, mostTopPos, mostBottomPos;
	public bool someGotDestroyed;

	
	List<GameObject> invaderList = new List<GameObject>();
	
	// Use this for initialization
	void Start () {
		CreateInvaderList();
	}
	
	void CreateInvaderList()
	{
		// Clearing first keeps a rebuild from adding duplicates.
		invaderList.Clear();
		GameObject[] invaderArray = GameObject.FindGameObjectsWithTag("Alien");
		foreach(GameObject go in invaderArray)
		{
			invaderList.Add(go);
		}
	}
	
	Rect CreateMovementRect()
	{
		Rect rect = new Rect(mostLeftPos, mostTopPos, mostRightPos - mostLeftPos, mostBottomPos - mostTopPos);
		return rect;
	}
	
	void Update()
	{
		if (someGotDestroyed)
		{
			CreateInvaderList();
			someGotDestroyed = false;
		}
		
		CreateRectPositions();
	}
	
	void CreateRectPositions()
	{
		mostLeftPos = 0;
		mostRightPos = 0;
		mostTopPos = 0;
		mostBottomPos = 0;
		
		// Walks backward so RemoveAt does not skip the following element; a destroyed object
		// compares equal to null through Unity's overloaded equality.
		for(int i = invaderList.Count-1; i >= 0; i--)
		{
			GameObject obj = invaderList[i];
			if (obj == null)
			{
				Debug.Log("invaderList element at " + i + " is null, removing...");
				invaderList.RemoveAt(i);
				continue;
			}
			
			// A zero value marks an extreme that has not been set yet, so the first live object
			// seeds all four.
			if (mostLeftPos == 0)
			{
				mostLeftPos = obj.transform.position.x;
			}
			if (mostRightPos == 0)
			{
				mostRightPos = obj.transform.position.x;
			}
			
			if (mostBottomPos == 0)
			{
				mostBottomPos = obj.transform.position.y;
			}
			if (mostTopPos == 0)
			{
				mostTopPos = obj.transform.position.y;
			}
			
			
			if (obj.transform.position.x <= mostLeftPos)
			{
				mostLeftPos = obj.transform.position.x;
			}
			
			if (obj.transform.position.x >= mostRightPos)
			{
				mostRightPos = obj.transform.position.x;
			}
			
			// Top holds the largest y and bottom the smallest.
			if (obj.transform.position.y >= mostTopPos)
			{
				mostTopPos = obj.transform.position.y;
			}
			
			if (obj.transform.position.y <= mostBottomPos)
			{
				mostBottomPos = obj.transform.position.y;
		}
	}
	}
	
	
	
	void OnDrawGizmos()
	{
		
		// Uses the extremes from the latest Update, with z fixed at 0.
		Vector3 topLeft = new Vector3(mostLeftPos, mostTopPos, 0);
		Vector3 topRight = new Vector3(mostRightPos, mostTopPos, 0);
		Vector3 bottomLeft = new Vector3(mostLeftPos, mostBottomPos, 0);
		Vector3 bottomRight = new Vector3(mostRightPos, mostBottomPos, 0);
		
		Gizmos.color = Color.white;
		
		Gizmos.DrawLine(topLeft, topRight);
		Gizmos.DrawLine(bottomLeft, bottomRight);
		Gizmos.DrawLine(topLeft, bottomLeft);
		Gizmos.DrawLine(topRight, bottomRight);
		
	}
	
}
