/*
 * Draws a minimap. Awake sizes a background rectangle at 30% of the screen along the top edge and
 * keeps the object across scene loads. AddPlayer and AddEnemy store MiniMapElements, each pairing
 * a transform with a marker, in static lists. While a player is registered, each Update projects
 * every tracked position through worldCamera and scales it into the minimap rectangle. LateGUI,
 * hooked into GUIManager's late OnGUI pass by Start, then draws a rotated radar texture at the
 * first player and the enemy markers. SetCamera must be called before Update runs with a player
 * registered.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

/// <summary>
/// Pairs a tracked transform with the marker whose loc Update moves to follow it.
/// </summary>
[Serializable]
public class MiniMapElement
{
    public Transform trans;

    public MyTexture tex;

    public MiniMapElement(Transform t, MyTexture texture)
    {
        trans = t;
        tex = texture;
    }
}

[Serializable]
public class MiniMap : MonoBehaviour
{
    public Texture2D enemyTex;

    public Texture2D playerTex;

    public Texture2D minimapBackground;

    /// <summary>
    /// Screen rectangle of the minimap; CalculateNewLocation offsets every marker by its corner.
    /// </summary>
    [NonSerialized]
    private static Rect minimapSize;

    [NonSerialized]
    public static MyTexture miniBackground;

    [NonSerialized]
    public static Vector2 enemySize;

    [NonSerialized]
    public static Vector2 playerSize;

    [NonSerialized]
    private static Texture2D enemyTexture;

    [NonSerialized]
    private static Texture2D playerTexture;

    public Texture2D playerRadar;

    [NonSerialized]
    private static Vector2 miniMapSize;

    /// <summary>
    /// Fraction of the screen the minimap covers on each axis; projected screen positions are
    /// multiplied by it, so the minimap shows the camera's whole view shrunk down.
    /// </summary>
    [NonSerialized]
    private static Vector2 miniMapScreenScale;

    [NonSerialized]
    public static Array enemies = new Array();

    [NonSerialized]
    public static Array players = new Array();

    /// <summary>
    /// World bounds from SetWorldSize; Update passes the midpoint of s_min and s_max as center.
    /// </summary>
    [NonSerialized]
    public static Vector2 worldSize;

    [NonSerialized]
    public static Vector2 s_min;

    [NonSerialized]
    public static Vector2 s_max;

    [NonSerialized]
    public static Camera worldCamera;

    public virtual void LateGUI()
    {
        if (players.length > 0)
        {
            MiniMapElement miniMapElement = players[0] as MiniMapElement;
            UnityEngine.Rect rect = miniMapElement.tex.loc;
            rect.width *= 5;
            rect.height *= 15;
            rect.x = minimapSize.x + minimapSize.width * 0.5f;
            rect.y = minimapSize.y + minimapSize.height * 0.5f;
            rect.y -= rect.height;
            rect.x -= rect.width * 0.5f;
            // The radar rect is five times the marker's width and fifteen times its height,
            // centered horizontally on the marker with its bottom edge at the marker's center. A
            // 6x4 marker at (100, 50) gives a 30x60 rect at (88, -8).
            rect = miniMapElement.tex.loc;
            rect.width *= 5;
            rect.height *= 15;
            rect.x += miniMapElement.tex.loc.width * 0.5f;
            rect.y += miniMapElement.tex.loc.height * 0.5f;
            rect.y -= rect.height;
            rect.x -= rect.width * 0.5f;
            // The GUI matrix is rotated by Player.xRot degrees about the marker's center for the
            // radar draw, then rotated back by the same amount so the enemy markers are drawn
            // unrotated.
            GUIUtility.RotateAroundPivot(Player.xRot, new Vector2(miniMapElement.tex.loc.x + miniMapElement.tex.loc.width * 0.5f, miniMapElement.tex.loc.y + miniMapElement.tex.loc.height * 0.5f));
            GUI.DrawTexture(rect, playerRadar);
            GUIUtility.RotateAroundPivot(0f - Player.xRot, new Vector2(miniMapElement.tex.loc.x + miniMapElement.tex.loc.width * 0.5f, miniMapElement.tex.loc.y + miniMapElement.tex.loc.height * 0.5f));
            for (int i = 0; i < enemies.length; i++)
            {
                miniMapElement = (enemies[i] as MiniMapElement);
                GUI.DrawTexture(miniMapElement.tex.loc, enemyTex);
            }
        }
    }

    /// <summary>
    /// miniMapScreenScale must be set before miniMapSize, which is derived from it. enemyTex and
    /// playerTex are copied to statics so the static AddEnemy and AddPlayer can build markers.
    /// </summary>
    public virtual void Awake()
    {
        miniMapScreenScale = new Vector2(0.3f, 0.3f);
        miniMapSize = new Vector2(Screen.width * miniMapScreenScale.x, Screen.height * miniMapScreenScale.y);
        DontDestroyOnLoad(this);
        enemyTexture = enemyTex;
        playerTexture = playerTex;
        // The x position uses integer division and is centered horizontally along the top edge.
        minimapSize = new Rect(Screen.width / 2, 0, miniMapSize.x, miniMapSize.y);
        minimapSize.x -= minimapSize.width * 0.5f;
        miniBackground = new MyTexture(minimapSize, minimapBackground);
        // Markers are 2% of the minimap's size: on an 800x600 screen the minimap is 240x180 and
        // each marker is 4.8x3.6.
        enemySize = new Vector2(minimapSize.width * 0.02f, minimapSize.height * 0.02f);
        playerSize = new Vector2(minimapSize.width * 0.02f, minimapSize.height * 0.02f);
    }

    public virtual void Start()
    {
        GUIManager.RegisterForLateOnGUI(LateGUI);
    }

    /// <summary>
    /// Unity does not call a method named Destroy by itself, so LateGUI stays registered until
    /// other code calls this.
    /// </summary>
    public virtual void Destroy()
    {
        GUIManager.UnRegisterForLateOnGUI(LateGUI);
    }

    public virtual void Update()
    {
        if (players.length > 0)
        {
            Vector2 center;
            MiniMapElement miniMapElement = players[0] as MiniMapElement;
            center = (s_max + s_min) * 0.5f;
            int i = 0;
            Vector2 location;
            for (i = 0; i < players.length; i++)
            {
                miniMapElement = (players[i] as MiniMapElement);
                location = CalculateNewLocation(miniMapElement.trans.position, center);
                // Subtracting half the marker's size centers it on the projected point.
                miniMapElement.tex.loc.x = location.x - miniMapElement.tex.loc.width * 0.5f;
                miniMapElement.tex.loc.y = location.y - miniMapElement.tex.loc.height * 0.5f;
            }
            for (i = 0; i < enemies.length; i++)
            {
                miniMapElement = (enemies[i] as MiniMapElement);
                location = CalculateNewLocation(miniMapElement.trans.position, center);
                miniMapElement.tex.loc.x = location.x - miniMapElement.tex.loc.width * 0.5f;
                miniMapElement.tex.loc.y = location.y - miniMapElement.tex.loc.height * 0.5f;
            }
        }
    }

    public static void SetCamera(Camera c)
    {
        worldCamera = c;
    }

    /// <summary>
    /// Extents are absolute, so min and max may be given in either order on each axis.
    /// </summary>
    public static void SetWorldSize(Vector2 min, Vector2 max)
    {
        s_min = min;
        s_max = max;
        worldSize.x = Mathf.Abs(max.x - min.x);
        worldSize.y = Mathf.Abs(max.y - min.y);
    }

    /// <summary>
    /// Recomputes marker sizes and scale from the new rectangle, e.g. 300x200 on a 1200x800 screen
    /// gives scale 0.25; markers already added keep their old size. miniBackground must already
    /// exist.
    /// </summary>
    public static void SetRect(Rect r)
    {
        minimapSize = r;
        enemySize = new Vector2(minimapSize.width * 0.02f, minimapSize.height * 0.02f);
        playerSize = new Vector2(minimapSize.width * 0.02f, minimapSize.height * 0.02f);
        miniBackground.loc = r;
        miniMapSize = new Vector2(r.width, r.height);
        miniMapScreenScale = new Vector2(r.width / Screen.width, r.height / Screen.height);
    }

    /// <summary>
    /// Maps a world position through worldCamera to screen space, flips y for GUI coordinates, and
    /// scales down to the minimap and offsets by its position. SetCamera must have been called first.
    /// </summary>
    public virtual Vector2 CalculateNewLocation(Vector3 pos, Vector2 center)
    {
        Vector3 screenPos = worldCamera.WorldToScreenPoint(pos);
        // With scale 0.3 and the minimap at (280, 0) on an 800x600 screen, screen point (400, 450)
        // maps to (400, 45).
        return new Vector2(minimapSize.x + screenPos.x * miniMapScreenScale.x, minimapSize.y + (Screen.height - screenPos.y) * miniMapScreenScale.y);
    }

    /// <summary>
    /// The marker starts at the origin and is placed on the next Update; it is not added to
    /// GUIManager here, and LateGUI draws enemies.
    /// </summary>
    public static void AddEnemy(Transform t)
    {
        enemies.Push(new MiniMapElement(t, new MyTexture(new Rect(0, 0, enemySize.x, enemySize.y), enemyTexture)));
    }

    public static void AddPlayer(Transform t)
    {
        players.Push(new MiniMapElement(t, new MyTexture(new Rect(0, 0, playerSize.x, playerSize.y), playerTexture)));
    }

    /// <summary>
    /// Drops elements tracking t and removes their markers from GUIManager.
    /// </summary>
    public static void RemoveEnemy(Transform t)
    {
        MiniMapElement miniMapElement = null;
        for (int i = 0; i < enemies.length; i++)
        {
            miniMapElement = (enemies[i] as MiniMapElement);
            if (miniMapElement.trans == t)
            {
                enemies.RemoveAt(i);
                GUIManager.Remove(miniMapElement.tex);
            }
        }
    }

    public static void RemovePlayer(Transform t)
    {
        MiniMapElement miniMapElement = null;
        for (int i = 0; i < players.length; i++)
        {
            miniMapElement = (players[i] as MiniMapElement);
            if (miniMapElement.trans == t)
            {
                players.RemoveAt(i);
                GUIManager.Remove(miniMapElement.tex);
            }
        }
    }

    public static void SetBackground(Texture2D tex)
    {
        miniBackground.tex = tex;
    }

    public static void ShowMinimap()
    {
        GUIManager.Add(miniBackground);
    }

    /// <summary>
    /// Drops all tracked elements as well as the background, so after ShowMinimap callers must add
    /// players and enemies again.
    /// </summary>
    public static void HideMinimap()
    {
        int i = 0;
        MiniMapElement miniMapElement = null;
        for (i = 0; i < enemies.length; i++)
        {
            miniMapElement = (enemies[i] as MiniMapElement);
            GUIManager.Remove(miniMapElement.tex);
        }
        enemies.Clear();
        for (i = 0; i < players.length; i++)
        {
            miniMapElement = (players[i] as MiniMapElement);
            GUIManager.Remove(miniMapElement.tex);
        }
        players.Clear();
        GUIManager.Remove(miniBackground);
    }

    public virtual void Main()
    {
    }
}
