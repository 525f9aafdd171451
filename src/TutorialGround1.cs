/*
 * A tutorial tile type with no members of its own. All its behaviour comes from TutorialTile.
 */
using UnityEngine;

public class TutorialGround1 : TutorialTile
{

}
