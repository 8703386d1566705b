/*
 * At Awake, builds one button per entry in FluidGradients from a prefab and gives each its
 * gradient. It marks the first button to apply its gradient on start and buttons after the seventh
 * as pro-only, then sizes this container to fit them all.
 */
using UnityEngine;
using UnityEngine.UI;

public class GenerateFluidGradientButtons : MonoBehaviour
{
    public GridLayoutGroup TargetGrid;
    public Gradient[] FluidGradients;

    public GenerateFluidGradientButtons()
    {
    }

    private void Awake ()
    {
        var prefab = Resources.Load<GameObject>("Prefabs/FluidGradientButton");

        for (int i=0; i<FluidGradients.Length; i++) {
            var gradient = FluidGradients[i];

            var go = Instantiate(prefab);
            go.transform.SetParent(gameObject.transform, false);

            var setFluidGradientScript = go.GetComponent<SetFluidGradient>();
            setFluidGradientScript.Gradient = gradient;
            // Indices 0 to 6 are free, so up to seven gradients need no pro version.
            setFluidGradientScript.RequiresProVersion = i > 6;
            if (i == 0) {
                setFluidGradientScript.SetGradientOnStart = true;
            }
        }

        var spacing = TargetGrid.spacing.y;
        var height = TargetGrid.cellSize.y;

        var rectTransform = gameObject.GetComponent<RectTransform>();
        // The height assumes one cell per row; for example, 10 gradients with cell height 50 and
        // spacing 10 give 10 × 60 + 10 = 610.
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, FluidGradients.Length * (height + spacing) + spacing);
        rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, 0);
    }

}
