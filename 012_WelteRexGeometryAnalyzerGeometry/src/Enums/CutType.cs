namespace WelteRex.GeometryAnalyzer.Enums;

public enum CutType
{
    CleanCut,
    Tenon
}
