/*
 * Lowers visual cost by quality level. Levels above 2 keep everything. Level 2 removes the
 * PostProcessingBehaviour components but keeps fog. Levels 0 and 1 also turn off fog.
 */
using UnityEngine;
using UnityEngine.PostProcessing;

public class PostEffectController : MonoBehaviour
{
    void Awake()
    {
        int quality = QualitySettings.GetQualityLevel();

        if (quality > 2)
        {
            return;
        }

        if (quality < 2)
        {
            RenderSettings.fog = false;
        }

        var effects = GetComponents<PostProcessingBehaviour>();
        foreach (var e in effects)
        {
            Destroy(e);
        }
    }
}
