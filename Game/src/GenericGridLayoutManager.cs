/*
 * Switches a GridLayoutGroup between two sets of cell size, spacing and padding according to the
 * parent canvas's aspect ratio. It reapplies them whenever the RectTransform changes size or
 * ForceRefresh is called. usedCellSize records the applied cell size, 30 shorter in the tall
 * layout.
 */
using UnityEngine;
using UnityEngine.UI;

public class GenericGridLayoutManager : MonoBehaviour
{
    public GridLayoutGroup grid;

    private Canvas canvas;

    public Vector2 cellSize_34 = new Vector2(368, 600);
    public Vector2 cellSize_916 = new Vector2(368, 530);

    private float d_cHeight;
    private float d_cWidth;

    public Vector2 spacing_916 = new Vector2(16f, -50f);
    public Vector2 spacing_34 = new Vector2(16f, -50f);

    public Vector2 lateralPadding_34 = new Vector2(0f, 0f);
    public Vector2 lateralPadding_916 = new Vector2(0f, 0f);

    public Vector2 usedCellSize;

    /// <summary>
    /// Uses 0.75 as its threshold, while the layout switch below uses 0.6375, so a canvas between
    /// the two reads as tall here but gets the wide layout.
    /// </summary>
    public bool Is916 {
        get {
            return canvas.pixelRect.width / canvas.pixelRect.height < 0.75f;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        if(grid == null) {
            grid = GetComponent<GridLayoutGroup>();
        }

        if(canvas == null) {
            canvas = grid.GetComponentInParent<Canvas>();
        }
    }

    public void ForceRefresh() {
        OnRectTransformDimensionsChange();
    }

    /// <summary>
    /// Repeats Start's lookups, so it works whichever of the two Unity calls first.
    /// </summary>
    void OnRectTransformDimensionsChange()
    {
        Debug.Log("OnRectTransformDimensionsChange");
        if(grid == null) {
            grid = GetComponent<GridLayoutGroup>();
        }

        if(canvas == null) {
            canvas = grid.GetComponentInParent<Canvas>();
        }

        if (canvas != null) {
            d_cHeight = canvas.pixelRect.height;
            d_cWidth = canvas.pixelRect.width;

            float ratio = d_cWidth / d_cHeight;

            Debug.Log($"ratio is  {ratio}[test is {0.75f} - with safety {0.63750005f} ]");
            // 0.6375 is 0.75 * 0.85. For example, a 1080x1920 canvas gives 0.5625 and takes this
            // branch, while 1536x2048 gives 0.75 and takes the other.
            if(ratio < 0.63750005f) 
            {
                Debug.Log("16/9");
                grid.cellSize = this.cellSize_916;
                // RectOffset takes left, right, top and bottom, so the vector's x and y become
                // left and right padding.
                grid.padding = new RectOffset((int)lateralPadding_916.x, (int)lateralPadding_916.y, 0, 0);
                grid.spacing = spacing_916;
                usedCellSize = grid.cellSize;
                usedCellSize.y -= 30;
            } 
            else 
            {
                Debug.Log("4/3");
                grid.cellSize = cellSize_34;
                grid.spacing = new Vector2(16f,16f);
                grid.padding = new RectOffset((int)lateralPadding_34.x, (int)lateralPadding_34.y, 0, 0);
                grid.spacing = spacing_34;
                usedCellSize = grid.cellSize;

                Debug.LogError("asd");
                // Only this branch sets a constraint, two fixed rows; the tall branch leaves
                // whatever constraint the grid already has.
                grid.constraint = GridLayoutGroup.Constraint.FixedRowCount;
                grid.constraintCount = 2;
            }
        }
    }
}
