/// <summary>
/// Ghost blend mode: Additive at zero or Multiply at one.
/// </summary>
public enum GhostShader
{
    Additive, 
    Multiply 
}
