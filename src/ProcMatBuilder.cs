/// <summary>
/// Editor-side asset that collects Material references into a list through inspector context menu
/// items. Grab Materials appends each material from the scene's LevelManager that isn't already
/// listed, and does nothing if there is no LevelManager. Clear empties the list.
/// </summary>
[UnityEngine.ExecuteInEditMode]
public class ProcMatBuilder : UnityEngine.ScriptableObject
{
  public System.Collections.Generic.List<UnityEngine.Material> proceduralMaterials = new System.Collections.Generic.List<UnityEngine.Material>();

  [UnityEngine.ContextMenu("Grab Materials")]
  public void GrabMaterials()
  {
    var lm = UnityEngine.Object.FindObjectOfType<FendaTo.TextQuest.LevelManager>();
    if (lm != null)
    {
      foreach (var mat in lm.materials)
      {
        if (!proceduralMaterials.Contains(mat))
        {
          proceduralMaterials.Add(mat);
        }
      }
    }
  }
  
  [UnityEngine.ContextMenu("Clear")]
  public void ClearMaterials()
  {
    proceduralMaterials.Clear();
  }
}
