using UnityEngine;

/// <summary>
/// A wall cell: the outer wall on the map's edge (or with keepUsingOuterWall), else the inner one,
/// tinted by the room's theme.
/// </summary>
public class Wall : MonoBehaviour
{
    public bool keepUsingOuterWall;
    public EdgeSide side;
    public GameObject outerWall;
    public GameObject innerWall;
    public Color[] themeColors = new Color[0];

    int theme;
    public int Theme
    {
        get { return theme; }
        set
        {
            theme = value;
            var useOuterWall = side != EdgeSide.None || keepUsingOuterWall;
            outerWall.SetActive(useOuterWall);
            innerWall.SetActive(!useOuterWall);
            if (theme < themeColors.Length)
            {
                var shown = useOuterWall ? outerWall : innerWall;
                foreach (var renderer in shown.GetComponentsInChildren<Renderer>())
                {
                    renderer.material.color = themeColors[theme];
                }
            }
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
