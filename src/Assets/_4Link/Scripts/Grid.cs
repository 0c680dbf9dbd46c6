/*
 * Builds a rows-by-columns board of child GameObjects, each given a Tile component with a random
 * card value from 0 to 3.
 */
using UnityEngine;

public class Grid : MonoBehaviour {

	public Tile[] Tiles { get; private set; }

	public static int GridOffset = -254;

	public void Init(int rows, int columns, int tileWidth, int tileHeight) {

		Tiles = new Tile[rows * columns];

		for (int x = 0; x < rows; x++) {

			for (int y = 0; y < columns; y++) {

				GameObject tile = new GameObject(string.Format("Tile_{0}_{1}", x, y));
				tile.transform.parent = transform;
				tile.transform.localScale = Vector3.one;
				Tile tileScript = tile.AddComponent<Tile>();
				tileScript.Init(this, x, y, tileWidth, tileHeight, UnityEngine.Random.Range(0,4), x*columns+y);

				// Stored row-major: row 1, column 2 on a 5-column grid lands at index 7, matching
				// the gridPosition passed to Init.
				Tiles[x * columns + y] = tileScript;
			}
		}
	}
}
