namespace WelteRex.Extensions;

public interface IArgument<out T>
{
    T Value { get; }
}
