/*
 * Sets every label in Labels, either by enabling its UILocalize when localization and translation
 * are both allowed, or with a randomly drawn name.
 */
using UnityEngine;

public class RandomNames : MonoBehaviour 
{
	[SerializeField] private UILabel[] Labels;
	[SerializeField] private string[] RandomNamesArray;
	
	void Start () 
	{
		if (LocationManager.Instance.IsLocalized && LocationManager.Instance.IsTranslationAllowed)
		{
			for (int i=0; i<Labels.Length; i++)
			{
				Labels [i].GetComponent<UILocalize> ().enabled = true;
			}
		}
		else RandomizeLabel();
	}
	
	private void RandomizeLabel()
	{
		for (int n=0; n<RandomNamesArray.Length; n++)
		{
			// Each pass overwrites all labels, so the final draw is what shows.
			var rand = RandomNamesArray[Random.Range(0,RandomNamesArray.Length)];
			for (int i=0; i<Labels.Length; i++)
			{
				Labels[i].text = rand;
			}
		}
	}
}
