namespace WelteRex.CncWood.BuisnessLogic.CncDataFormat.Implementations.iN4HornetSaw.DTO;

public class Point
{
    public double X { get; set; }

    public double Y { get; set; }
}
