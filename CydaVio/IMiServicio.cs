/*
 * Contract through which shared code starts and stops the Android foreground service MiServicio.
 */
namespace CydaVio
{
    public interface IMiServicio
    {
        void Start();

        void Stop();
    }
}
