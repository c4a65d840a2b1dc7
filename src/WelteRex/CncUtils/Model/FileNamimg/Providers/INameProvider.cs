namespace WelteRex.CncUtils.Model.FileNamimg.Providers;

public interface INameProvider<in T>
{
    string GetName(T item);
}
