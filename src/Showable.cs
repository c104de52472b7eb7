/// <summary>
/// Contract for objects that show or hide through one boolean call.
/// </summary>
public interface Showable {
  void show(bool enable);  
}
