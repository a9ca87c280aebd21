/*
 * Makes the SkeletonAnimation on this object render with myMat wherever it would use defaultMat,
 * reapplying the mapping on validation, start and enable, in edit mode too.
 */
using UnityEngine;
using Spine;
using Spine.Unity;

[ExecuteInEditMode]
public class MaterialChange: MonoBehaviour
{
	public Material myMat;
	public Material defaultMat;

	void OnValidate ()
	{
		// Clearing first leaves only this one mapping instead of adding to old ones.
		GetComponent<SkeletonAnimation>().CustomMaterialOverride.Clear();
		GetComponent<SkeletonAnimation>().CustomMaterialOverride.Add(defaultMat, myMat);
	}

	// Use this for initialization
	void Start ()
	{
		GetComponent<SkeletonAnimation>().CustomMaterialOverride.Clear();

		GetComponent<SkeletonAnimation>().CustomMaterialOverride.Add(defaultMat, myMat);
	}

	void OnEnable()
	{
		GetComponent<SkeletonAnimation>().CustomMaterialOverride.Clear();

		GetComponent<SkeletonAnimation>().CustomMaterialOverride.Add(defaultMat, myMat);
	}
}
