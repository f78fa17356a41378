using UnityEngine;

//attatch this script to a 3d plane
public class AtlasSprite : MonoBehaviour
{
    public int numCellsHor; //how many sprite imgs there are in the x dimension
    public int numCellsVer; //how many sprite imgs there are in the y dimension
    public int displayCellHor; //the x cell you want to display
    public int displayCellVer; //the y cell you want to display
    public bool pickRandom; //sets the spirte to a picking random sprites from the sprite sheet
    public int minCell;     //orders them starting in the top left corner counting right, then down
    public int maxCell;     //moves to the left at the rightend corner to the next row

    // Use this for initialization
    void Start()
    {
        // Reading MeshFilter.mesh gives this object its own mesh copy, so rewriting its UVs leaves
        // other objects using the asset unchanged.
        Mesh m = transform.GetComponent<MeshFilter>().mesh;  //set mesh var
        int vertS = m.uv.Length;
        Vector2[] vertecies = new Vector2[vertS];   //make array size of vert size
        vertecies = m.uv;                           //initialize

        // Must run before the divisions below, since a cell count of zero would give an infinite
        // cell size.
        SafetyChecks(); //for seting the variable values

        float incrementAmountX = 1.0f / numCellsHor;
        float incrementAmountY = 1.0f / numCellsVer;     //set the cut amount for each sprite
        for (int i = 0; i < vertS; i++)
        {
            // Assumes the quad's UVs span 0 to 1, so scaling shrinks them to one cell; with 4
            // columns each cell is 0.25 wide.
            vertecies[i].x *= incrementAmountX;
            vertecies[i].y *= incrementAmountY;     //resize the quad to preferd size
        }

        if (pickRandom)         //if true then do this
        {
            // The integer Random.Range excludes its upper bound, hence the +1 to make maxCell
            // reachable.
            int temp = Random.Range(minCell, maxCell + 1);          //pick a random sprite from ranfge
            if (temp > maxCell)                                    //cant go pass max cell
            {
                temp = maxCell;
            }
            print("randomCell = " + temp);
            displayCellHor = temp;                              //preset its x and y
            // Cells count from 1, row by row from the top left. With 4 columns, cell 6 gives
            // column 2, row 2; cell 4 stays column 4, row 1 because the tests use ">".
            while (displayCellHor > numCellsHor)                //to pick it from the sheet
            {
                displayCellHor -= numCellsHor;
            }
            displayCellVer = 1;
            float pull = temp;
            while (pull > numCellsHor)
            {
                pull -= numCellsHor;
                displayCellVer++;
            }
        }

        float offSetX = incrementAmountX * (displayCellHor-1);
        float offSetY = incrementAmountY * (displayCellVer-1);       //find the offset from 0x,0y
        for (int i = 0; i < vertS; i++)
        {
            vertecies[i].x += offSetX;
            // UV y runs upward while rows count from the top, so row 1 starts at 1 minus one cell
            // height: 0.75 with 4 rows.
            vertecies[i].y += (1.0f - incrementAmountY) - offSetY;      //offset to get correct cell
        }
        

        m.uv = vertecies;        //re-add to mesh
    }

    void SafetyChecks() //make shure the values are in range
    {
        if (numCellsHor < 1)        //cant be less than 1
        {
            numCellsHor = 1;
        }

        if (numCellsVer < 1)        //cant be less than 1
        {
            numCellsVer = 1;
        }

        if (pickRandom)             //if random true
        {                           
            if (minCell < 1)        //cant start any lower than 1
            {                       
                minCell = 1;
            }

            if (maxCell > numCellsHor * numCellsVer)    //cant go any hihger than largest value
            {
                maxCell = numCellsHor * numCellsVer;
            }
        }
        else
        {
            // Only clamped when not random, since the random branch in Start overwrites these.
            if (displayCellHor > numCellsHor)   //cant have a cell thats bigger than amount of cells
            {
                displayCellHor = numCellsHor;
            }
            else if (displayCellHor < 1)        //cant go less than 1
            {
                displayCellHor = 1;
            }
            if (displayCellVer > numCellsVer)   //cant have a cell thats bigger than amount of cells
            {
                displayCellVer = numCellsVer;
            }
            if (displayCellVer < 1)             //cant go less than 1
            {
                displayCellVer = 1;
            }
        }
    }
}
