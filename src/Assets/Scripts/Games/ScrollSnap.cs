/*
 * Drags a vertical list of level cards with the mouse and, on release, slides it to the nearest
 * card, all positions being multiples of the GridLayoutGroup cell height. SetVisibleLevels
 * separately loads and shows the cards near a chosen index and hides the rest.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

// Список уровней: тянется по вертикали, отпущенный доводится до ближайшей карточки;
// карточки рядом с выбранной видимы и загружены, остальные скрыты
public class ScrollSnap : MonoBehaviour
{
    public RectTransform content;
    public List<ChooseSceneLevelController> levels;
    public int visibleAround = 1;
    public float snapSpeed = 2000f;

    private float lastMouseY;

    public void SetVisibleLevels(int id)
    {
        for (int i = 0; i < levels.Count; i++)
        {
            bool visible = Mathf.Abs(i - id) <= visibleAround;
            if (visible)
            {
                levels[i].Load();
            }
            levels[i].SetVisible(visible);
        }
    }

    void Update()
    {
        float size = content.GetComponent<GridLayoutGroup>().cellSize.y;
        Vector2 position = content.anchoredPosition;
        if (Input.GetMouseButton(0))
        {
            if (!Input.GetMouseButtonDown(0))
            {
                // The press frame only records the pointer, because lastMouseY still holds the
                // last drag's value then; y stays within 0 to (cards − 1) × height.
                position.y = Mathf.Clamp(position.y + Input.mousePosition.y - lastMouseY, 0, (levels.Count - 1) * size);
            }
            lastMouseY = Input.mousePosition.y;
        }
        else
        {
            // With height 100 and y 160, round(1.6) = 2 gives a target of 200, reached at
            // snapSpeed per unscaled second, so it also moves while time is paused.
            float target = Mathf.Clamp(Mathf.Round(position.y / size), 0, levels.Count - 1) * size;
            position.y = Mathf.MoveTowards(position.y, target, snapSpeed * Time.unscaledDeltaTime);
        }
        content.anchoredPosition = position;
    }
}
