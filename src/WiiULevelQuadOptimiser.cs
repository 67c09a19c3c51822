/*
 * Hides tile renderers outside the area around the camera to cut drawing cost. After the level
 * finishes loading, Init sorts the children of this object into 16-unit grid cells by position,
 * disables all their renderers and enables the 3x3 block of cells around the player. From then on,
 * each frame where the current action is 4 or more runs three steps. UpdatePlayerQuad queues the
 * cells that leave or enter the block around the camera. UpdateTurnOnOff works through those
 * queues, at most 100 renderers per cell per frame. UpdateAnims turns tile animations off in the
 * active cells after a run of slow frames.
 */
using UnityEngine;
using System.Collections.Generic;

public class WiiULevelQuadOptimiser : MonoBehaviour 
{
    public LevelManager levelManager;

    /// <summary>
    /// Grid indexed [x][y] by cell. A cell stays null until a child falls in it, so every reader
    /// checks for null.
    /// </summary>
    List<Item>[][] quads;
    /// <summary>
    /// Cells in the current 3x3 block, compared by reference with the new block whenever the cell
    /// changes.
    /// </summary>
    List<List<Item>> activeQuads = new List<List<Item>>();

    /// <summary>
    /// Keyed by cell list. Each value is a copy of that cell's items still waiting to be switched,
    /// used up from the end.
    /// </summary>
    Dictionary<List<Item>, List<Item>> turningOn = new Dictionary<List<Item>, List<Item>>();
    Dictionary<List<Item>, List<Item>> turningOff = new Dictionary<List<Item>, List<Item>>();


    [HideInInspector]
    public Player player;
    bool init = false;

    bool playerMoved = false;
    float maxX;
    float maxY;
    float minX;
    float minY;
    int currentXQuad;
    int currentYQuad;

    /// <summary>
    /// Cell edge in world units. For example, minX 0 and x 37 give cell 2, since 37/16 truncates to
    /// 2.
    /// </summary>
    float quadSize = 16;
    /// <summary>
    /// Renderers switched per cell per frame by UpdateTurnOnOff.
    /// </summary>
    int turnAmount = 100;

    float deltaTime;

    
    /// <summary>
    /// Number of consecutive slow frames counted before animations are turned off.
    /// </summary>
    const int animCount = 25;
    int animOffCount = animCount;
    /// <summary>
    /// A frame whose rate is below this counts as slow.
    /// </summary>
    float fpsAnimOff = 25;
    bool animOffBool = false;


    /// <summary>
    /// Pairs a renderer with the tile that owns it, so TurnAnimsOff can reach the tile from an
    /// active cell.
    /// </summary>
    struct Item
    {
        public Renderer renderer;
        public BaseTile tile;
    }

	void Update () 
    {
        // Init is retried each frame until it finds a player and a LevelManager with
        // asyncLoadingFinished. No grid work runs before that.
        if (!init)
        {
            Init();
            return;
        }

        // Grid work is skipped while the game manager reports an action below 4. When there is no
        // game manager, it runs every frame.
        if (GameManagerRefresh.Instance != null && GameManagerRefresh.Instance.GetCurrentAction() < 4)
        {
            return;
        }
        else
        {
            UpdatePlayerQuad();
            UpdateTurnOnOff();
            UpdateAnims();
        }
    }



    void Init()
    {
        if (this.levelManager == null)
        this.levelManager = FindObjectOfType<LevelManager>();
    

        if (player == null)
        {
            player = FindObjectOfType<Player>();

        }

        if (player != null && (levelManager != null && levelManager.asyncLoadingFinished))
        {
            init = true;

            if (player.CamManager != null)
            {
                // Hands this optimiser to the player's camera manager.
                player.CamManager.wiiuOptimiser = this;
            }
            //find the limits of the level
            //max and min levels
            this.maxX = player.transform.position.x;
            this.maxY = player.transform.position.y;
            this.minX = player.transform.position.x;
            this.minY = player.transform.position.y;

            // Bounds start at the player's position and grow to cover every direct child, so the
            // player's starting cell and each child's cell lie inside the grid.
            for (int i = 0; i < this.transform.childCount; i++)
            {
                float x = this.transform.GetChild(i).position.x / 1;
                float y = this.transform.GetChild(i).position.y / 1;

                this.maxX = Mathf.Max(this.maxX, x);
                this.maxY = Mathf.Max(this.maxY, y);
                this.minX = Mathf.Min(this.minX, x);
                this.minY = Mathf.Min(this.minY, y);
            }

            //calculate the dimensions of the quads
            this.quads = new List<Item>[(int)((this.maxX - this.minX) / this.quadSize) + 1][];
            // Cell counts are the span divided by quadSize, truncated, plus one. For example, minX
            // -10 and maxX 30 give 40/16 = 2, so 3 columns.
            for (int i = 0; i < this.quads.Length; i++)
            {
                this.quads[i] = new List<Item>[(int)((this.maxY - this.minY) / this.quadSize) + 1];
            }

            for (int i = 0; i < this.transform.childCount; i++)
            {
                //figure out which quad the renderer is in
                int x = (int)((this.transform.GetChild(i).position.x / 1 - this.minX) / this.quadSize);
                int y = (int)((this.transform.GetChild(i).position.y / 1 - this.minY) / this.quadSize);

                //add render to quad list
                List<Item> quad = this.quads[x][y];
                // Cells are created the first time a child falls in them. A child without a
                // BaseTile still leaves an empty list in its cell.
                if (this.quads[x][y] == null)
                {
                    quad = new List<Item>();
                    this.quads[x][y] = quad;
                }

                //add render to list
                Renderer[] renders = this.transform.GetChild(i).gameObject.GetComponentsInChildren<Renderer>();
                // Only children with a BaseTile on their own GameObject are tracked. Every
                // renderer under such a child is turned off and listed, each paired with that one
                // tile.
                BaseTile tile = this.transform.GetChild(i).gameObject.GetComponent<BaseTile>();

                if (tile != null)
                {
                    for (int j = 0; j < renders.Length; j++)
                    {
                        //turns off render
                        renders[j].enabled = false;

                        Item item = new Item();
                        item.renderer = renders[j];
                        item.tile = tile;

                        
                        quad.Add(item);
                        
                    }
                }
            }

            // The player's cell. The loops below enable this cell and those of its eight
            // neighbours that exist.
            currentXQuad = (int)((player.transform.position.x - this.minX) / this.quadSize);
            currentYQuad = (int)((player.transform.position.y - this.minY) / this.quadSize);

            for (int i = currentXQuad - 1; i < currentXQuad + 2; i++)
            {
                if (i >= 0 && i < this.quads.Length)	//make sure the array is inbounds
                    for (int j = currentYQuad - 1; j < currentYQuad + 2; j++)
                    {
                        // j is checked against the column length and for null, because cells that
                        // never received a child stay null.
                        if (j >= 0 && j < this.quads[i].Length && this.quads[i][j] != null)
                        {

                            for (int k = 0; k < this.quads[i][j].Count; k++)
                            {
                                this.quads[i][j][k].renderer.enabled = true;
                            }

                            activeQuads.Add(this.quads[i][j]);
                        }
                    }
                }
        }
    }


    void UpdatePlayerQuad()
    {
        

        Vector3 playerPos = player.transform.position;
        // The cell follows the camera manager's position; the player position read on the line
        // before is overwritten.
        playerPos = player.CamManager.transform.position;
        int newPlayerXQuad = (int)((playerPos.x - minX) / quadSize);
        int newPlayerYQuad = (int)((playerPos.y - minY) / quadSize);

        //if the quad changes
        if (newPlayerXQuad != currentXQuad || newPlayerYQuad != currentYQuad)
        {
            // Rebuilt on each change as the existing cells of the 3x3 block around the new cell.
            List<List<Item>> newQuads = new List<List<Item>>();
            for (int i = newPlayerXQuad - 1; i < newPlayerXQuad + 2; i++)
            {
                if (i >= 0 && i < this.quads.Length)
                {
                    for (int j = newPlayerYQuad - 1; j < newPlayerYQuad + 2; j++)
                    {
                        //turn this one on
                        if (j >= 0 && j < this.quads[i].Length && quads[i][j] != null)
                        {
                            newQuads.Add(this.quads[i][j]);
                        }
                    }
                }
            }

            //turn off old ones
            for (int i = 0; i < activeQuads.Count; i++)
            {
                // A cell leaving the block gets a fresh copy of all its items queued for
                // disabling. Any pending enable for it is cleared, so a cell that leaves partway
                // through turning on stops being enabled.
                if (!newQuads.Contains(activeQuads[i]))
                {
                    if (turningOff.ContainsKey(activeQuads[i]))
                    {
                        turningOff[activeQuads[i]] = new List<Item>(activeQuads[i]);
                    }
                    else
                    {
                        turningOff.Add(activeQuads[i], new List<Item>(activeQuads[i]));
                    }

                    if (turningOn.ContainsKey(activeQuads[i]))
                    {
                        turningOn[activeQuads[i]].Clear();
                    }
                }
            }

            //turn on new ones
            for (int i = 0; i < newQuads.Count; i++)
            {
                // A cell entering the block cancels its pending disable and is queued in full for
                // enabling, replacing any earlier queue.
                if (!activeQuads.Contains(newQuads[i]))
                {
                    if (turningOff.ContainsKey(newQuads[i]))
                    {
                        turningOff[newQuads[i]].Clear();
                    }

                    if (!turningOn.ContainsKey(newQuads[i]))
                    {
                        turningOn.Add(newQuads[i], new List<Item>(newQuads[i]));
                    }
                    else
                    {
                        turningOn[newQuads[i]] = new List<Item>(newQuads[i]);
                    }
                }
            }

            activeQuads = newQuads;
            currentXQuad = newPlayerXQuad;
            currentYQuad = newPlayerYQuad;

            // Once animations have been turned off, a cell change re-arms the slow-frame counter.
            if (animOffCount <= 0)
            {
                animOffBool = false;
                animOffCount = animCount;
            }
        }
    }

    void UpdateTurnOnOff()
    {
        foreach (KeyValuePair<List<Item>, List<Item>> pair in turningOff)
        {
            List<Item> list = pair.Value;
            // Disables renderers from the end of each queue, at most turnAmount per cell per
            // frame. For example, a 250-renderer cell finishes over three frames (100, 100, 50).
            // Emptied queues stay in the dictionary as empty lists.
            for (int i = 0; list.Count > 0 && i < turnAmount; i++)
            {
                list[list.Count - 1].renderer.enabled = false;
                list.RemoveAt(list.Count - 1);
            }
        }



        // Enabling uses the same per-cell batching and runs after the disables each frame.
        foreach (KeyValuePair<List<Item>, List<Item>> pair in turningOn)
        {
            List<Item> list = pair.Value;
            for (int i = 0; list.Count > 0 && i < turnAmount; i++)
            {
                list[list.Count - 1].renderer.enabled = true;
                list.RemoveAt(list.Count - 1);
            }
        }
    }

    /// <summary>
    /// Disables every tracked renderer, drops all pending queues and enables the 3x3 block at once,
    /// without batching. It centres the block on the player's position, while UpdatePlayerQuad uses
    /// the camera manager's position.
    /// </summary>
    public void ResetRenderers()
    {
        for (int i = 0; i < quads.Length; i++)
        {
            if (quads[i] != null)
            {
                for (int j = 0; j < quads[i].Length; j++)
                {
                    if (quads[i][j] != null)
                    {
                        for (int k = 0; k < quads[i][j].Count; k++)
                        {
                            quads[i][j][k].renderer.enabled = false;
                        }
                    }
                }
            }
        }


        activeQuads.Clear();
        turningOn.Clear();
        turningOff.Clear();

        currentXQuad = (int)((player.transform.position.x - this.minX) / this.quadSize);
        currentYQuad = (int)((player.transform.position.y - this.minY) / this.quadSize);

        for (int i = currentXQuad - 1; i < currentXQuad + 2; i++)
        {
            if (i >= 0 && i < this.quads.Length)	//make sure the array is inbounds
                for (int j = currentYQuad - 1; j < currentYQuad + 2; j++)
                {
                    if (j >= 0 && j < this.quads[i].Length && this.quads[i][j] != null)
                    {

                        for (int k = 0; k < this.quads[i][j].Count; k++)
                        {
                            this.quads[i][j][k].renderer.enabled = true;
                        }

                        // The cells replace the earlier activeQuads, which were cleared above.
                        activeQuads.Add(this.quads[i][j]);
                    }
                }
        }
    }

    void UpdateAnims()
    {
        // Slow frames are not counted while the player cannot move.
        if (!this.player.CanMove)
        {
            return;
        }
        deltaTime = Time.deltaTime;
        float ms = deltaTime * 1000f;
        // fps is the reciprocal of this frame's time. For example, 50 ms gives 20, which is below
        // the 25 threshold.
        float fps = 1f / deltaTime;

        // The first slow frame only sets animOffBool, and each later slow frame in the run
        // decrements the count. From 25, the count reaches 0 on the 26th consecutive slow frame.
        // Any frame at or above the threshold resets the count.
        if (fps < fpsAnimOff)
        {
            if (!animOffBool)
            {
                animOffBool = true;
            }
            else
            {
                animOffCount--;
            }
        }
        else
        {
            animOffBool = false;
            animOffCount = animCount;
        }

        // Because the test is for exactly zero, TurnAnimsOff runs once per run of slow frames.
        // Further slow frames push the count below zero.
        if (animOffCount == 0)
        {
            TurnAnimsOff();
        }
    }

    void TurnAnimsOff()
    {
        for (int i = 0; i < activeQuads.Count; i++)
        {
            if (activeQuads[i] != null)
            {
                for (int j = 0; j < activeQuads[i].Count; j++)
                {
                    // A tile with several renderers receives ToggleAnim(false) once for each of
                    // its items.
                    activeQuads[i][j].tile.ToggleAnim(false);
                }
            }
        }
    }
}
