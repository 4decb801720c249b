/*
 * A destructible wall cell. On Start it records its grid row and column and marks its cell as a
 * dynamic wall. While enabled, it listens for the wall X-ray power so it can briefly show any
 * power hidden inside. Each hit lowers wallHealth and recolours the wall, until the last hit
 * starts a fade. The fade spawns a power (or, in a bonus round, a power or a coin), then frees the
 * grid cell, raises the safe-cell update event and destroys the wall a second later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DynamicWall : MonoBehaviour
{
	/// <summary>
	/// Indexed by wallHealth minus one, so it needs at least wallHealth entries.
	/// </summary>
	public List<Color> wallColor;
	
	public bool isDestroying;
	public int wallHealth = 1;
	public Power associatedPower = Power.NONE;
	public ParticleSystem particleSystem;

	public SpriteRenderer subSprite;
	public float wallXRayTime = 5f;
	public SpriteRenderer thisSpriteRenderer;
	
	public BoxCollider2D thisCollider;
	public SpriteRenderer powerRenderer;
	
	/// <summary>
	/// Grid row and column, filled in Start and used to empty the cell when the wall is destroyed.
	/// </summary>
	public int[] rowColumn;
	
	void OnEnable ()
	{
		// The event is static, so OnDisable removes this handler to stop calls reaching disabled
		// walls.
		GameManager.onWallXRayPower+=OnWallXRayPower;
		particleSystem.GetComponent<Renderer>().sortingLayerName="BomberMan";
		SetWallColor();
	}
	
	void OnDisable ()
	{
		
		GameManager.onWallXRayPower-=OnWallXRayPower;
	}
	
	void Start ()
	{
		rowColumn=GridGenerator.Instance.GetRowColumn(transform.localPosition);
		GridGenerator.Instance.UpdateDynamicWallCell(transform.localPosition,true);
	}
	
	public void OnDestroy ()
	{
	}
	
	/// <summary>
	/// Only walls hiding a power react. Stopping and restarting the named coroutine restarts the
	/// reveal timer if the power is used again.
	/// </summary>
	void OnWallXRayPower (float wallXrayTime)
	{
		wallXRayTime = wallXrayTime;
		if (associatedPower != Power.NONE) {
			StopCoroutine("XRayWallAnimation");
			StartCoroutine("XRayWallAnimation");
		}
	}
	
	/// <summary>
	/// A hit at health 1 starts destruction only once, guarded by isDestroying. Higher health drops
	/// by one and picks the next colour; for example, health 3 drops to 2 and shows wallColor[1].
	/// </summary>
	public void DestroyBrick (bool isMine = false)
	{
		if(wallHealth==1)
		{
			if (!isDestroying) {

				GetComponent<BoxCollider2D>().enabled = false;
				isDestroying = true;
				StartCoroutine (ScalAnimation (1.15f));
			}
		}
		else
		{
			wallHealth--;
			SetWallColor();
		}
	}
	
	
	public void SetWallColor ()
	{
		thisSpriteRenderer.color = wallColor [wallHealth-1];
	}
	
	void UpdateCells (Vector3 cell)
	{
		GridGenerator.Instance.generatedDynamicWalls.Remove (this);
		GridGenerator.Instance.UpdateEmptyCell (rowColumn[0], rowColumn[1]);
		EventDelegates.RaiseOnSafeCellUpdate ();
	}
	
	IEnumerator XRayWallAnimation ()
	{
		powerRenderer.gameObject.SetActive (true);
		powerRenderer.sprite = GameManager.Instance.GetPowerSprite (associatedPower);
		yield return new WaitForSeconds (wallXRayTime);
		powerRenderer.gameObject.SetActive (false);
	}
	
	/// <summary>
	/// With time 1.15 and the extra factor of 3, the fade takes about 0.38 seconds. The pickup
	/// spawns at its start, so it appears under the fading wall.
	/// </summary>
	IEnumerator ScalAnimation (float time)
	{
		particleSystem.gameObject.SetActive (true);
		float i = 0;
		float rate = 1f / time;
		Color c = thisSpriteRenderer.color;
		
		if (!GameManager.Instance.isBonusRound) {
			if (associatedPower != Power.NONE) {
				GeneratePower ();
			}
		} else {
			GeneratePowerOrCoin ();
		}
		
		while (i < 1f) {
			i += rate * Time.deltaTime*3;
			c.a=Mathf.Lerp(1f,0f,i);
			subSprite.color=c;
			thisSpriteRenderer.color=c;
			yield return 0;
		}
		UpdateCells (transform.localPosition);
		// The cell is emptied as soon as the fade ends, one second before the object is destroyed.
		yield return new WaitForSeconds (1f);
		Destroy (gameObject);
	}
	
	void GeneratePower ()
	{
		GameObject obj = Instantiate (GameManager.Instance.power, transform.position, Quaternion.identity);
		obj.transform.parent = GridGenerator.Instance.gamePlayObjectParent;
		BomberManPower bManPower = obj.GetComponent<BomberManPower> ();
		bManPower.SetPower (associatedPower);		
	}
	
	void GenerateCoin ()
	{
		GameObject obj = Instantiate (GameManager.Instance.coin, transform.position, Quaternion.identity);
		obj.transform.parent = GridGenerator.Instance.gamePlayObjectParent;
	}
	
	void GeneratePowerOrCoin ()
	{
		// Integer Random.Range gives 0 to 9, so about 3 in 10 bonus-round walls drop one of three
		// basic powers, chosen evenly, and the rest drop a coin. This overwrites associatedPower.
		int rand = UnityEngine.Random.Range (0, 10);
		if (rand < 3) {
			List<Power> powers = new List<Power> ();
			powers.Add (Power.EXTRA_BOMB);
			powers.Add (Power.POWER_SIZE);
			powers.Add (Power.SPEED_UP);
			associatedPower = powers [UnityEngine.Random.Range (0, 3)];
			GeneratePower ();
		} else {
			GenerateCoin ();
		}
	}

}
