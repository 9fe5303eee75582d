// Stand-in for the publisher framework's IBackButtonService (the framework is not available here).
namespace TabTale
{
    public interface IBackButtonService
    {
        void AddListener(IBackButtonListener listener);

        void RemoveListener(IBackButtonListener listener);
    }
}
