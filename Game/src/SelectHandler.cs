/*
 * Shows a child highlight object while this UI element is selected by the EventSystem. Awake hides
 * the highlight. Deselecting leaves it on when focus moves to the notes button.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class SelectHandler : MonoBehaviour, ISelectHandler, IDeselectHandler, IEventSystemHandler
{
	public bool IsReleased
	{
		get
		{
			return this.isReleased;
		}
		set
		{
			this.isReleased = value;
		}
	}

	private void Awake()
	{
		this.ggi = UnityEngine.Object.FindObjectOfType<GameplayGraphicInterface>();
		// Takes index 3 of the child list, inactive children included; the list starts with this
		// object's own Transform.
		this.highlight = base.GetComponentsInChildren<Transform>(true)[3].gameObject;
		this.highlight.SetActive(false);
	}

	public void OnSelect(BaseEventData eventData)
	{
		this.highlight.SetActive(true);
	}

	public void OnDeselect(BaseEventData eventData)
	{
		if (eventData.selectedObject != this.ggi.openNotesButton.gameObject)
		{
			this.highlight.SetActive(false);
		}
	}

	private bool isReleased;

	private GameplayGraphicInterface ggi;

	private GameObject highlight;
}
