// Stand-in for the Spine skeletal animation runtime: plain state holders.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Skeleton
    {
        public bool flipX;
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public float timeScale = 1f;
        public Skeleton skeleton = new Skeleton();
        public Dictionary<Material, Material> CustomMaterialOverride = new Dictionary<Material, Material>();
    }
}
