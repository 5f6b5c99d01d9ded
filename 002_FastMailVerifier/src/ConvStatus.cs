/*
 * Declares the run states Free, Started, Paused, Stoped and Completed, and a contract for general
 * options: a thread count, bell and pause flags, and per-result save flags, plus Save and Load to
 * persist them.
 */
namespace FastMailVerifier
{
    public enum ConvStatus
    {
        Free,
        Started,
        Paused,
        Stoped,
        Completed
    }

    public interface IGeneralOptions
    {
        ushort ThreadNumber
        {
            get;
            set;
        }

        bool PlayBell
        {
            get;
            set;
        }

        bool PauseOnDisconnet
        {
            get;
            set;
        }

        bool SaveValid
        {
            get;
            set;
        }

        bool SaveInvalid
        {
            get;
            set;
        }

        bool SaveUnknown
        {
            get;
            set;
        }

        bool SaveNonVerified
        {
            get;
            set;
        }

        void Save();
        void Load();
    }
}
