using System.Media;

namespace WelteRex.Microsoft.Xaml.Behaviors.Media;

/// <summary>
/// Plays the wave file at Source when its trigger fires.
/// </summary>
public class PlaySoundAction : TriggerAction
{
    public string Source { get; set; }

    public override void Invoke(object parameter)
    {
        if (!string.IsNullOrEmpty(Source))
        {
            new SoundPlayer(Source).Play();
        }
    }
}
