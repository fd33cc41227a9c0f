/*
 * At Start, sets this object's width to the assigned RectTransform's local width and keeps its own
 * height.
 */
using UnityEngine;

public class WidthLikeParent : MonoBehaviour {

	public RectTransform parentRectTransform;

	private RectTransform myRectTransform;

	// Use this for initialization
	void Start () {
		myRectTransform = this.GetComponent<RectTransform>();
		parentRectTransform.pivot = new Vector2(0.5f, 0.5f);
		myRectTransform.sizeDelta = new Vector2(GetSizeOf(parentRectTransform).x, 
		                                        myRectTransform.sizeDelta.y);
	}


	private Vector2 GetSizeOf( RectTransform rectTransform  ) 
	{

		var corners = new Vector3[ 4 ];
		rectTransform.GetLocalCorners( corners );
		// Corner 0 is bottom-left and corner 2 is top-right, so corners (-50,-20) and (50,20) give
		// a size of (100,40).
		return corners[ 2 ] - corners[ 0 ];
	}
}
