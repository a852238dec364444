/*
 * Holds one command attribute together with the string arguments supplied for it.
 */
namespace CUDLR {
    internal struct QueuedCommand {
        public CommandAttribute command;
        public string[] args;
    }
}
