/*
 * A project asset that holds one flag per chapter, created from the editor's asset menu.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "New Chapter data", menuName = "Chapters Data", order = 1)]
public class ChapterController : ScriptableObject
{
    public List<bool> chapters = new List<bool>();
}
