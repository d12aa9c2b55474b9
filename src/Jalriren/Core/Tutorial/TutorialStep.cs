namespace Jalriren.Core.Tutorial {
  public class TutorialStep {
    public string message;
    public string prefab_name;
    public string anim_name;

    public TutorialStep(string message, string prefab_name, string anim_name) {
      this.message = message;
      // TutorialPlayer treats prefab_name as a name under "Tutorial/" in Resources.
      this.prefab_name = prefab_name;
      this.anim_name = anim_name;
    }
  }
}
