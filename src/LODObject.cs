using UnityEngine;

/// <summary>
/// An object with several models of decreasing detail; only the one fitting the quality level is
/// shown, the most detailed at the highest level.
/// </summary>
public class LODObject : MonoBehaviour
{
	public GameObject[] levelsOfDetail;

	void Start()
	{
		UpdateLODWithQualitySettings();
	}

	public void UpdateLODWithQualitySettings()
	{
		int numQualityLevels = QualitySettings.names.Length;
		int lowerLevels = numQualityLevels - 1 - QualitySettings.GetQualityLevel();
		int lod = Mathf.Min(levelsOfDetail.Length - 1, lowerLevels * levelsOfDetail.Length / numQualityLevels);
		for ( int i = 0; i < levelsOfDetail.Length; i++ )
		{
			levelsOfDetail[i].SetActive(i == lod);
		}
	}
}
