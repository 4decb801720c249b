/*
 * Fills its own RectTransform with instances of itemPrefab. ResetScrollBar lays out itemCount
 * items in a grid of columnCount columns and resizes the container so every row fits. SetPlayers
 * instead creates one PlayerItem per Photon player and does not position the items.
 */
using UnityEngine;

public class ScrollableList : MonoBehaviour
{
	public GameObject itemPrefab;
	public int itemCount = 10;
	public int columnCount = 1;

	void Start()
	{
	}

	void Update()
	{
	}

	public void ResetScrollBar()
	{
		// Destroy takes effect at the end of the frame, so childCount does not drop while this
		// loop runs.
		for (int i = 0; i < transform.childCount; i++)
		{
			Destroy(transform.GetChild(i).gameObject);
		}

		RectTransform rowRectTransform = itemPrefab.GetComponent<RectTransform>();
		RectTransform containerRectTransform = gameObject.GetComponent<RectTransform>();

		//calculate the width and height of each child item.
		float width = containerRectTransform.rect.width / columnCount;
		// Items take the column width and keep the prefab's aspect ratio. For example, a container
		// 600 wide with 2 columns gives a width of 300; a 150x50 prefab then gets a ratio of 2 and
		// a height of 100.
		float ratio = width / rowRectTransform.rect.width;
		float height = rowRectTransform.rect.height * ratio;
		// The row count rounds up, so 5 items in 2 columns give 3 rows.
		int rowCount = itemCount / columnCount;
		if (itemCount % columnCount > 0)
			rowCount++;

		//adjust the height of the container so that it will just barely fit all its children
		float scrollHeight = height * rowCount;
		// The container is set to height*rowCount tall, centred on its anchors.
		containerRectTransform.offsetMin = new Vector2(containerRectTransform.offsetMin.x, -scrollHeight / 2);
		containerRectTransform.offsetMax = new Vector2(containerRectTransform.offsetMax.x, scrollHeight / 2);

		int j = 0;
		for (int i = 0; i < itemCount; i++)
		{
			//this is used instead of a double for loop because itemCount may not fit perfectly into the rows/column view
			if (i % columnCount == 0)
				j++;

			//create a new item, name it, and set the parent
			GameObject newItem = Instantiate(itemPrefab);
			newItem.name = gameObject.name + " item at (" + i + "," + j + ")";
			newItem.transform.parent = gameObject.transform;

			RectTransform rectTransform = newItem.GetComponent<RectTransform>();

			//move and size the new item
			float x = -containerRectTransform.rect.width / 2 + width * (i % columnCount);
			float y = containerRectTransform.rect.height / 2 - height * j;
			rectTransform.offsetMin = new Vector2(x, y);

			x = rectTransform.offsetMin.x + width;
			y = rectTransform.offsetMin.y + height;
			rectTransform.offsetMax = new Vector2(x, y);

			newItem.transform.localScale = Vector3.one;
		}
	}

	public void SetPlayers(PhotonPlayer[] players)
	{
		// itemCount is overwritten, so a later ResetScrollBar lays out one cell per player.
		itemCount = players.Length;

		for (int i = 0; i < transform.childCount; i++)
		{
			Destroy(transform.GetChild(i).gameObject);
		}

        int j = 0;
		for (int i = 0; i < itemCount; i++)
		{
			//this is used instead of a double for loop because itemCount may not fit perfectly into the rows/column view
			if (i % columnCount == 0)
				j++;

			//create a new item and set the parent
			GameObject newItem = Instantiate(itemPrefab);
            newItem.transform.parent = gameObject.transform;
			// The prefab must carry a PlayerItem component.
			newItem.GetComponent<PlayerItem> ().SetPlayerInfo(players[i]);
			newItem.transform.localScale = Vector3.one;
		}
	}
}
