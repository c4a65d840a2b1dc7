namespace WelteRex.ElementExtentions.StorageClasses.CNC.DataClasses
{
  /// <summary>
  /// The machines the CNC export writes for.
  /// </summary>
  public enum CncType
  {
    Easyframe,
    WoodStudio,
    HS9x_G3,
    ESAB26,
    Gannomat111,
    Homag,
    Holzma,
    SCMTaction,
    Altec480,
    BTLxChReXml,
    CasaDasPortas,
    DakonKD1200,
    Faro,
    FriendExplorer520,
    FriendExplorer540,
    HummerJetXml,
    JayTurner,
    Makita,
    Sawtronic,
    Sawtronic5Axis,
    UrbanRitter
  }
}
