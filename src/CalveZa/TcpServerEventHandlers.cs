/*
 * Declares handler signatures for TCP server events and TCP server status events.
 */
namespace CalveZa {
    public delegate void TcpServerEventHandler(object sender, TcpServerEventArgs e);    

    public delegate void TcpServerStatusEventHandler(object sender, TcpServerStatusEventArgs e);

}
