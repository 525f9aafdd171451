/*
 * Chooses and shows one of fifteen preset bed objects that matches which neighbours of the parent
 * tile are IWateringTile, turning it about the y axis. SetWaterBed sorts those neighbours into
 * orthogonal and diagonal directions, hides the bed shown last, selects a bed by the orthogonal
 * count and then by the filled diagonals, and activates the result. The parent tile comes from
 * Awake, so this object must be the child of a Tile.
 */
using UnityEngine;
using System.Collections.Generic;
using System;



    public class WaterBedsContainer : BaseBehaviour
    {
        public GameObject waterBed1;
        public GameObject waterBed2;
        public GameObject waterBed3;
        public GameObject waterBed4;
        public GameObject waterBed5;
        public GameObject waterBed6;
        public GameObject waterBed7;
        public GameObject waterBed8;
        public GameObject waterBed9;
        public GameObject waterBed10;
        public GameObject waterBed11;
        public GameObject waterBed12;
        public GameObject waterBed13;
        public GameObject waterBed14;
        public GameObject waterBed15;
        private Tile parentTile;

        /// <summary>
        /// The bed shown last, kept so SetWaterBed can hide it before choosing again.
        /// </summary>
        GameObject shownWaterBed;

        protected override void Awake()
        {
            base.Awake();

            parentTile = transform.parent.GetComponent<Tile>();
        }

        public GameObject SelectWaterBed(List<Direction> orthoPos, List<Direction> diagPos)
        {
            // Zero orthogonal neighbours falls to the default, waterBed1, left unrotated.
            switch (orthoPos.Count)
            {
                case 1:
                    return GetOneNeighbourWaterBed(orthoPos[0]);
                case 2:
                    return GetTwoNeighbourWaterBed(orthoPos, diagPos);
                case 3:
                    return GetThreeNeighbourWaterbed(orthoPos, diagPos);
                case 4:
                    return GetFourNeighbourWaterBed(orthoPos, diagPos);
                default:
                    return waterBed1;
            }

        }

        GameObject GetOneNeighbourWaterBed(Direction neighbourPlace)
        {
            // The bed objects are rotated in place, so choosing the same bed again simply turns it
            // anew.
            GameObject waterBed = waterBed2;
            waterBed.transform.rotation = Quaternion.Euler(0f, Directions.DirectionToDegrees[neighbourPlace], 0f);
            return waterBed;
        }

        GameObject GetTwoNeighbourWaterBed(List<Direction> orthoPos, List<Direction> diagPos)
        {
            GameObject waterBed;
            float newRot = -90f;
            // Opposite neighbours give the straight piece, turned -90° from the first direction.
            // Adjacent ones give a corner: waterBed9 at +90° if the diagonal between them is
            // filled, else waterBed6 at 180°, measured from the left direction. An INV left
            // direction keeps the old rotation.
            if (Directions.DirectionsAreOpposite(orthoPos[0], orthoPos[1]))
            {
                waterBed = waterBed3;
                waterBed.transform.rotation = Quaternion.Euler(0f, newRot + Directions.DirectionToDegrees[orthoPos[0]], 0f);
            }
            else
            {
                Direction diagDir = Directions.DirectionsTriangle(orthoPos[0], orthoPos[1]);

                newRot = 180f;
                if (diagPos.Contains(diagDir))
                {
                    waterBed = waterBed9;
                    newRot = 90f;
                }
                else
                {
                    waterBed = waterBed6;
                }

                Direction leftDir = Directions.LeftDirection(orthoPos[0], orthoPos[1]);

                if (leftDir != Direction.INV)
                {
                    waterBed.transform.rotation = Quaternion.Euler(0f, newRot + Directions.DirectionToDegrees[leftDir], 0f);
                }

            }
            return waterBed;
        }

        GameObject GetThreeNeighbourWaterbed(List<Direction> orthoPos, List<Direction> diagPos)
        {
            // Indexed as [left diagonal filled][right diagonal filled], where Convert.ToInt16
            // turns true into 1. For example, left filled and right empty selects [1,0], which is
            // waterBed15 at 90° plus the middle direction.
            GameObject[,] waterBeds = new GameObject[2, 2] { { waterBed10, waterBed14 }, { waterBed15, waterBed4 } };
            int[,] rotations = new int[2, 2] { { 270, 90 }, { 90, -90 } };

            Direction middleDir = Directions.GetMiddleDirection(orthoPos[0], orthoPos[1], orthoPos[2]);
            Direction leftDir = Directions.leftOf[(int)middleDir];
            Direction rightDir = Directions.opposite[(int)leftDir];
            Direction leftDiag = Directions.DirectionsTriangle(leftDir, middleDir);
            Direction rightDiag = Directions.DirectionsTriangle(rightDir, middleDir);
            float newRot = rotations[Convert.ToInt16(diagPos.Contains(leftDiag)), Convert.ToInt16(diagPos.Contains(rightDiag))];
            GameObject waterBed = waterBeds[Convert.ToInt16(diagPos.Contains(leftDiag)), Convert.ToInt16(diagPos.Contains(rightDiag))];
            waterBed.transform.rotation = Quaternion.Euler(0f, newRot + Directions.DirectionToDegrees[middleDir], 0f);
            return waterBed;
        }

        GameObject GetFourNeighbourWaterBed(List<Direction> orthoPos, List<Direction> diagPos)
        {
            GameObject waterBed = null;
            // With all four orthogonal neighbours, the number of filled diagonals decides. 0 gives
            // waterBed7. 1 gives waterBed8 at 180° from that diagonal. 2 gives waterBed13 if they
            // are opposite, else waterBed11 turned from their shared orthogonal. 3 gives waterBed5
            // turned from the middle diagonal. 4 gives waterBed12.
            if (diagPos.Count <= 0)
            {
                waterBed = waterBed7;
            }
            else if (diagPos.Count <= 1)
            {
                waterBed = waterBed8;
                waterBed.transform.rotation = Quaternion.Euler(0f, 180f + Directions.DirectionToDegrees[diagPos[0]], 0f);
            }
            else if (diagPos.Count <= 2)
            {
                if (Directions.DirectionsAreOpposite(diagPos[0], diagPos[1]))
                {
                    waterBed = waterBed13;
                    waterBed.transform.rotation = Quaternion.Euler(0f, 90f + Directions.DirectionToDegrees[diagPos[0]], 0f);
                }
                else
                {
                    waterBed = waterBed11;
                    Direction oppositeOrtho = Directions.CommonDirection(diagPos[0], diagPos[1]);
                    waterBed.transform.rotation = Quaternion.Euler(0f, -90f + Directions.DirectionToDegrees[oppositeOrtho], 0f);
                }
            }
            else if (diagPos.Count <= 3)
            {
                waterBed = waterBed5;
                Direction middleDirection = Directions.GetMiddleDirection(diagPos[0], diagPos[1], diagPos[2]);
                waterBed.transform.rotation = Quaternion.Euler(0f, 90f + Directions.DirectionToDegrees[middleDirection], 0f);
            }
            else if (diagPos.Count <= 4)
            {
                waterBed = waterBed12;
            }

            return waterBed;
        }


        public void SetWaterBed()
        {
            List<Direction> orthoPositions = new List<Direction>();
            List<Direction> diagPositions = new List<Direction>();
            foreach (Tile neighbour in parentTile.Neighbours)
            {
                if (neighbour is IWateringTile)
                {
                    if (parentTile.IsOrthogonalNeighbour(neighbour))
                    {
                        orthoPositions.Add(Directions.GetNeighbourDirection(parentTile, neighbour));
                    }
                    else
                    {
                        diagPositions.Add(Directions.GetNeighbourDirection(parentTile, neighbour));
                    }
                }
            }


            // The old bed is hidden before selecting, so a reselected bed is switched back on
            // below.
            if (shownWaterBed != null)
            {
                shownWaterBed.gameObject.SetActive(false);
            }

            shownWaterBed = SelectWaterBed(orthoPositions, diagPositions);



            if (shownWaterBed != null)
            {
                shownWaterBed.gameObject.SetActive(true);
            }

        }
    }
