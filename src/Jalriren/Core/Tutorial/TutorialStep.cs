namespace Jalriren.Core.Tutorial {
  public class TutorialStep {
    public string message;
    public string prefab_name;
    public string anim_name;

    public TutorialStep(string message, string prefab_path, string anim_name) {
      this.message = message;
      // The constructor parameter is named prefab_path but is stored as prefab_name;
      // TutorialPlayer treats it as a name under "Tutorial/" in Resources.
      prefab_name = prefab_path;
      this.anim_name = anim_name;
    }
  }
}
