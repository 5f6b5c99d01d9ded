/*
 * Event arguments that carry one address string to an event handler.
 */
using System;
using System.Windows.Forms;


namespace FastMailVerifier
{
    public class OnHandledArgs:System.EventArgs
    {
        public string Address;
        public OnHandledArgs(string address)
        {
            Address = address;
        }
    }
}
