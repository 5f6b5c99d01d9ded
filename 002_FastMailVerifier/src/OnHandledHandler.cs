/*
 * Delegate type for handlers that receive a sender and OnHandledArgs.
 */
namespace FastMailVerifier
{
    public delegate void OnHandledHandler(object sender, OnHandledArgs args);
}
