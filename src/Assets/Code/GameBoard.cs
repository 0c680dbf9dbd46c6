/*
 * Sets the board size from inspector values, builds a centered GridSize x GridSize grid holding
 * one Card prefab per tile, and records the ratio of screen height to UIRoot.manualHeight.
 */
using UnityEngine;

public class GameBoard : MonoBehaviour {

    private Grid _grid;
    public static int tileGap;
    public static float ResSizeScale = 1f;
    public static int GridSize = 6;
    public int _GridSize;
    public int _SelectionCap;

    private void Awake ()
    {
        // Values of 2 or less keep the static GridSize, and a zero cap leaves
        // SelectionManager.SelectionCap unchanged.
        if (_GridSize > 2) {GridSize = _GridSize;}
        if (_SelectionCap != 0) {SelectionManager.SelectionCap = _SelectionCap;}
        tileGap = 606 / GridSize;
    }


    public void SetupBoard () {
        CalculateResizeScale();
        Camera mainCam = GameObject.Find("Camera").GetComponent<Camera>();
        GameObject gridObject = new GameObject("Grid");
        gridObject.transform.parent = transform;
        gridObject.transform.localScale = Vector3.one;
        _grid = gridObject.AddComponent<Grid>();
        _grid.Init(GridSize, GridSize, tileGap, tileGap);
        // Centers the grid on this object. With GridSize 6, tileGap is 606 / 6 = 101, giving an
        // offset of -101 * 2.5 = -252.5 on both axes.
        _grid.transform.localPosition = new Vector3(-tileGap * ((GridSize - 1f) / 2f), -tileGap * ((GridSize - 1f) / 2f), 0f);
        GameObject prefab = Resources.Load<GameObject>("Prefabs/Card");
        for (int i = 0; i < _grid.Tiles.Length; i++) {
            GameObject go = Instantiate(prefab);
            go.name = prefab.name;
            Card c = go.GetComponent<Card>();
            c.Init(_grid.Tiles[i].CardValue);
            _grid.Tiles[i].SetCard(c, mainCam);
        }
    }

    public void CalculateResizeScale ()
    {
        UIRoot uiRoot = NGUITools.GetRoot(gameObject).GetComponent<UIRoot>();
        // Example: a 1080-pixel-high screen with manualHeight 720 gives 1.5.
        ResSizeScale = (float)Screen.height / uiRoot.manualHeight;
        Core.Debug.Log("ResSizeScale: " + ResSizeScale);
    }
}
