/*
 * Holds per-cell state for a maze of square or hexagonal cells, with one wall flag per side, four
 * or six. A companion type carries a cell position plus its directions in random order. A regular
 * cell starts unvisited, inside the maze and fully walled. A cell outside the maze starts visited,
 * outside and without walls.
 */
using System;
using System.Collections.Generic;

using RenleZa;

namespace PopArtLibrary
{
    public class MazeCell
    {
        public bool visited;
        public bool inside = true;
        public bool outside;
        public bool[] wall;

        protected MazeCell()
        {
        }

        public MazeCell(bool hexagon, bool outsideMaze)
        {
            if (outsideMaze)
            {
                OutSideMaze(hexagon);
                return;
            }
            visited = false;
            outside = false;
            inside = true;
            if (hexagon)
            {
                wall = new bool[] { true, true, true, true, true, true };
                return;
            }
            wall = new bool[] { true, true, true, true };
        }

        public void OutSideMaze(bool hexagon)
        {
            visited = true;
            outside = true;
            inside = false;
            if (hexagon)
            {
                // A new bool array is all false, so an outside cell has no walls.
                wall = new bool[6];
                return;
            }
            wall = new bool[4];
        }
    }


    public class CurrentMazeCell
    {
        public Stack<int> neighbors = new Stack<int>();
        public int x;
        public int y;

        public CurrentMazeCell(int x, int y, bool hexagon, Random rand)
        {
            this.x = x;
            this.y = y;
            int directionCount = hexagon ? 6 : 4;
            int[] source = new int[directionCount];
            for (int i = 0; i < directionCount; i++)
            {
                source[i] = i;
            }
            // Each direction index appears exactly once in the stack, in shuffled order, so
            // popping it yields every direction once.
            MyMath.Shuffle(source, rand);
            for (int j = 0; j < directionCount; j++)
            {
                neighbors.Push(source[j]);
            }
        }
    }
}
