/*
 * Contract for wiping the local database and for preparing it at startup, either blocking or as a
 * task.
 */
using System.Threading.Tasks;

namespace Torritix.PrintStand.Mobile.Services
{
    public interface IAdministrationService
    {
        void CleanDb();

        Task EnsureCorrectStartupAsync();

        void EnsureCorrectStartup();
    }
}
