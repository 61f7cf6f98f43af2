/*
 * Picks one of three grid layouts from the width-to-height ratio of the parent canvas. It applies
 * that layout to a GridLayoutGroup and to the row, column and padding RectTransforms around it.
 * The layout is reapplied whenever Unity reports a size change on this RectTransform, or on demand
 * through ForceRefresh. Start and the size-change callback both fill in the grid and canvas
 * references lazily. Tall screens get two visible columns and three rows, and wider screens get
 * three columns and two rows. Each layout also records in usedCellSize the cell area the content
 * should fit.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GridLayoutManager : MonoBehaviour
{
	/// <summary>
	/// True when width divided by height is below two thirds; for example 1080 by 1920 gives
	/// 0.5625. The layout switch below uses a cutoff of 0.6333 instead.
	/// </summary>
	public bool Is916
	{
		get
		{
			return this.canvas.pixelRect.width / this.canvas.pixelRect.height < 0.6666667f;
		}
	}

	/// <summary>
	/// True only in the band from two thirds up to, but not including, 0.75, because the tall case
	/// is excluded.
	/// </summary>
	public bool Is23
	{
		get
		{
			return this.canvas.pixelRect.width / this.canvas.pixelRect.height < 0.75f && !this.Is916;
		}
	}

	/// <summary>
	/// When nothing is assigned in the inspector, falls back to the GridLayoutGroup on this object
	/// and the nearest Canvas above the grid.
	/// </summary>
	private void Start()
	{
		if (this.grid == null)
		{
			this.grid = base.GetComponent<GridLayoutGroup>();
		}
		if (this.canvas == null)
		{
			this.canvas = this.grid.GetComponentInParent<Canvas>();
		}
	}

	/// <summary>
	/// Runs the same layout pass that Unity triggers on a size change, so callers can reapply the
	/// layout at any time.
	/// </summary>
	public void ForceRefresh()
	{
		this.OnRectTransformDimensionsChange();
	}

	/// <summary>
	/// Unity may call this before Start, which is why the lookups are repeated here. If no parent
	/// Canvas is found, nothing is changed.
	/// </summary>
	private void OnRectTransformDimensionsChange()
	{
		Debug.Log("OnRectTransformDimensionsChange");
		if (this.grid == null)
		{
			this.grid = base.GetComponent<GridLayoutGroup>();
		}
		if (this.canvas == null)
		{
			this.canvas = this.grid.GetComponentInParent<Canvas>();
		}
		if (this.canvas != null)
		{
			this.d_cHeight = this.canvas.pixelRect.height;
			this.d_cWidth = this.canvas.pixelRect.width;
			// For example, 1440 by 2160 gives 0.6667 and takes the middle branch, while 1536 by
			// 2048 gives 0.75 and takes the last one.
			float ratio = this.d_cWidth / this.d_cHeight;
			Debug.Log($"ratio is  {ratio}[test is {0.75f} - with safety {0.63750005f} ]");
			// Tall screens. This needs at least three rows, two columns, four vertical padding
			// entries and two lateral padding entries; the last column is hidden and the last row
			// shown.
			if (ratio < 0.6333333f)
			{
				Debug.Log("16/9");
				this.grid.cellSize = this.cellSize_916;
				this.grid.padding = new RectOffset(0, 0, 24, 0);
				this.grid.spacing = this.spacing_916;
				// The strips above and below the grid get fixed heights of 40 and 176, not the
				// grid padding used in the wide layout.
				this.verticalPadding[0].sizeDelta = new Vector2(this.verticalPadding[0].sizeDelta.x, 40f);
				this.verticalPadding[1].sizeDelta = new Vector2(this.verticalPadding[1].sizeDelta.x, 176f);
				this.verticalPadding[2].sizeDelta = new Vector2(this.verticalPadding[2].sizeDelta.x, 40f);
				this.verticalPadding[3].sizeDelta = new Vector2(this.verticalPadding[3].sizeDelta.x, 176f);
				this.rows[this.rows.Length - 1].gameObject.SetActive(true);
				this.columns[this.columns.Length - 1].gameObject.SetActive(false);
				// Columns are placed symmetrically in world space, half the offset to the left and
				// half to the right of the origin.
				this.columns[0].position = new Vector3(-this.columnXOffset_916 / 2f, 0f, 0f);
				this.columns[1].position = new Vector3(this.columnXOffset_916 / 2f, 0f, 0f);
				this.rows[0].position = new Vector3(0f, 266f, 0f);
				this.rows[1].position = new Vector3(0f, 36.5f, 0f);
				this.rows[2].position = new Vector3(0f, -194f, 0f);
				// Lateral padding begins just past the columns. With an offset of 193 and a cell
				// width of 368, the edge sits 193 + 368 + 8 = 569 units from each side.
				this.lateralPadding[0].offsetMax = new Vector2(-(this.columnXOffset_916 + this.grid.cellSize.x + 8f), 0f);
				this.lateralPadding[1].offsetMin = new Vector2(this.columnXOffset_916 + this.grid.cellSize.x + 8f, 0f);
				this.usedCellSize = this.grid.cellSize;
				// Negative vertical spacing makes rows overlap, so 30 is taken off the usable
				// height: 530 becomes 500.
				this.usedCellSize.y = this.usedCellSize.y - 30f;
				// Only the spacing is overridden here; the cell size stays at cellSize_916.
				if (DataManager.IsIphoneX)
				{
					this.grid.spacing = this.spacing_IphoneX;
				}
			}
			else if (ratio < 0.7125f)
			{
				// Ratios from 0.6333 up to 0.7125 use the same arrangement, with the _23 cell
				// size, spacing and column offset and no iPhone X override.
				Debug.Log("3/2");
				this.grid.cellSize = this.cellSize_23;
				this.grid.padding = new RectOffset(0, 0, 24, 0);
				this.grid.spacing = this.spacing_23;
				this.verticalPadding[0].sizeDelta = new Vector2(this.verticalPadding[0].sizeDelta.x, 40f);
				this.verticalPadding[1].sizeDelta = new Vector2(this.verticalPadding[1].sizeDelta.x, 176f);
				this.verticalPadding[2].sizeDelta = new Vector2(this.verticalPadding[2].sizeDelta.x, 40f);
				this.verticalPadding[3].sizeDelta = new Vector2(this.verticalPadding[3].sizeDelta.x, 176f);
				this.rows[this.rows.Length - 1].gameObject.SetActive(true);
				this.columns[this.columns.Length - 1].gameObject.SetActive(false);
				this.columns[0].position = new Vector3(-this.columnXOffset_23 / 2f, 0f, 0f);
				this.columns[1].position = new Vector3(this.columnXOffset_23 / 2f, 0f, 0f);
				this.rows[0].position = new Vector3(0f, 266f, 0f);
				this.rows[1].position = new Vector3(0f, 36.5f, 0f);
				this.rows[2].position = new Vector3(0f, -194f, 0f);
				this.lateralPadding[0].offsetMax = new Vector2(-(this.columnXOffset_23 + this.grid.cellSize.x + 8f), 0f);
				this.lateralPadding[1].offsetMin = new Vector2(this.columnXOffset_23 + this.grid.cellSize.x + 8f, 0f);
				this.usedCellSize = this.grid.cellSize;
				this.usedCellSize.y = this.usedCellSize.y - 30f;
			}
			else
			{
				// Ratios of 0.7125 and above use three columns and two rows, which needs at least
				// three column entries; the last row is hidden.
				Debug.Log("4/3");
				this.grid.cellSize = this.cellSize_34;
				this.grid.spacing = new Vector2(16f, 16f);
				this.grid.padding = new RectOffset(0, 0, 78, 256);
				// The strip heights follow the grid padding, 78 at the top and 256 at the bottom,
				// so the two stay in step.
				this.verticalPadding[0].sizeDelta = new Vector2(this.verticalPadding[0].sizeDelta.x, this.grid.padding.top);
				this.verticalPadding[1].sizeDelta = new Vector2(this.verticalPadding[1].sizeDelta.x, this.grid.padding.bottom);
				this.verticalPadding[2].sizeDelta = new Vector2(this.verticalPadding[2].sizeDelta.x, this.grid.padding.top);
				this.verticalPadding[3].sizeDelta = new Vector2(this.verticalPadding[3].sizeDelta.x, this.grid.padding.bottom);
				this.rows[this.rows.Length - 1].gameObject.SetActive(false);
				this.columns[this.columns.Length - 1].gameObject.SetActive(true);
				this.columns[0].position = new Vector3(-192f, 0f, 0f);
				this.columns[1].position = new Vector3(0f, 0f, 0f);
				this.columns[2].position = new Vector3(192f, 0f, 0f);
				this.rows[0].position = new Vector3(0f, 189f, 0f);
				this.rows[1].position = new Vector3(0f, -99f, 0f);
				// Columns sit 192 apart, so with a 368-wide cell the lateral edge is 384 + 368 + 8
				// = 760 units in.
				this.lateralPadding[0].offsetMax = new Vector2(-(384f + this.grid.cellSize.x + 8f), 0f);
				this.lateralPadding[1].offsetMin = new Vector2(384f + this.grid.cellSize.x + 8f, 0f);
				// The full cell height is kept here because the spacing is positive and rows do
				// not overlap.
				this.usedCellSize = this.grid.cellSize;
			}
		}
	}

	public GridLayoutGroup grid;

	public RectTransform[] columns;

	public RectTransform[] rows;

	public RectTransform[] lateralPadding;

	public RectTransform[] verticalPadding;

	public Transform[] gridElements;

	public Vector2 cellSize_34 = new Vector2(368f, 600f);

	public Vector2 cellSize_916 = new Vector2(368f, 530f);

	public Vector2 cellSize_23 = new Vector2(368f, 530f);

	public Vector2 cellSize_IphoneX = new Vector2(350f, 530f);

	public Vector2 spacing_916 = new Vector2(16f, -50f);

	public Vector2 spacing_23 = new Vector2(16f, -50f);

	public Vector2 spacing_IphoneX = new Vector2(10f, -30f);

	private Canvas canvas;

	private float d_cHeight;

	private float d_cWidth;

	public float columnXOffset_916 = 193f;

	public float columnXOffset_23 = 193f;

	/// <summary>
	/// The cell area left for content after the current layout's overlap allowance; it is rewritten
	/// on every layout pass.
	/// </summary>
	public Vector2 usedCellSize;

	private byte i = 3;

	private byte multiplier = 1;

	public List<RectTransform> newColumn;
}
