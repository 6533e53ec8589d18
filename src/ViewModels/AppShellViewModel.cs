/*
 * Holds the shell's profile name, which starts as a fixed title, and raises a change notification
 * on every assignment.
 */
namespace Garbetec.ViewModels
{
    public class AppShellViewModel : BaseViewModel
    {
        private string profileName;
        public string ProfileName
        {
            get => profileName;
            set
            {
                profileName = value;
                OnPropertyChanged(nameof(ProfileName));
            }
        }

        public AppShellViewModel()
        {
            ProfileName = "Brilanex APP";
        }
    }
}
