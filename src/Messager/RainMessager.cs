using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.NetworkInformation;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rain.Definations;

namespace Rain.Messager
{
    /// <summary>
    /// The channel to the companion program (the "exe"): a WebSocket client on this machine. Each
    /// message, both ways, is one JSON object in one text frame. The add-in's messages are the
    /// objects its callers build (their first field names the command: act, op, action, type,
    /// msgType, cmd or Command); the companion's messages name theirs in "cmd" and are handed to
    /// MessageReceived.
    /// WSSendQ queues a message until it is delivered, across reconnects; WSSend sends at once
    /// and drops the message when there is no connection.
    /// </summary>
    public class RainMessager
    {
        // Between two connection attempts, and between heartbeats while nothing else is sent.
        private const int RetryInterval = 2000;

        private const int HeartBeatInterval = 30000;

        private readonly Uri _uri = new Uri("ws://127.0.0.1:5381/");

        private readonly object _sendLock = new object();

        // Messages of WSSendQ, already serialized; priority ones are kept before the others.
        private readonly LinkedList<KeyValuePair<string, bool>> _queue = new LinkedList<KeyValuePair<string, bool>>();

        private readonly AutoResetEvent _queueSignal = new AutoResetEvent(false);

        private readonly AutoResetEvent _retrySignal = new AutoResetEvent(false);

        private ClientWebSocket _ws;

        private Thread _connThread;

        private volatile bool _closing;

        /// <summary>
        /// Raised on the connection thread each time the connection is (re)established.
        /// </summary>
        public event Action Connected;

        /// <summary>
        /// Raised on the connection thread for every message of the companion program.
        /// </summary>
        public event Action<JObject> MessageReceived;

        public bool ConnectionThreadIsAlive
        {
            get { return _connThread != null && _connThread.IsAlive; }
        }

        /// <summary>
        /// The connection to the companion program was lost or could not be made and is being
        /// tried again.
        /// </summary>
        public bool RetryConnExe { get; private set; }

        public bool IsConnected
        {
            get { return _ws?.State == WebSocketState.Open; }
        }

        public bool IsNetworkOK
        {
            get { return NetworkInterface.GetIsNetworkAvailable(); }
        }

        /// <summary>
        /// Whether the companion program reached the server for this add-in (initConnection_Remote):
        /// null while that is not answered yet.
        /// </summary>
        public bool? ConnectedServer { get; set; }

        /// <summary>
        /// The users signed in through the companion program, by user id.
        /// </summary>
        public Dictionary<string, RainUser> RainUsers { get; private set; } = new Dictionary<string, RainUser>();

        /// <summary>
        /// Starts the connection thread, which connects and keeps reconnecting until
        /// CloseConnection. With startExe the companion program is started first when it does not
        /// run.
        /// </summary>
        public void initConnection(bool startExe)
        {
            lock (_sendLock)
            {
                if (ConnectionThreadIsAlive)
                {
                    return;
                }
                _closing = false;
                RetryConnExe = false;
                if (startExe)
                {
                    StartExe();
                }
                _connThread = new Thread(ConnectionLoop) { IsBackground = true, Name = "RainMessager" };
                _connThread.Start();
            }
        }

        /// <summary>
        /// Connects again at once: a waiting retry stops waiting, a live connection is dropped and
        /// made anew.
        /// </summary>
        public void Reconnect()
        {
            try
            {
                _ws?.Abort();
            }
            catch { }
            _retrySignal.Set();
            if (!ConnectionThreadIsAlive)
            {
                initConnection(true);
            }
        }

        /// <summary>
        /// Asks the companion program to connect to the server for this add-in; it answers with
        /// "remoteconnected".
        /// </summary>
        public void initConnection_Remote(bool isPriority)
        {
            ConnectedServer = null;
            WSSendQ(new { act = "connectremote" }, isPriority);
        }

        public void CloseConnection_Remote(bool isPriority)
        {
            ConnectedServer = null;
            WSSendQ(new { act = "closeremote" }, isPriority);
        }

        public void ReconnectRemote()
        {
            CloseConnection_Remote(true);
            initConnection_Remote(true);
        }

        /// <summary>
        /// Ends the connection thread. Graceful closes the socket with the close handshake;
        /// otherwise it is dropped at once.
        /// </summary>
        public void CloseConnection(bool graceful)
        {
            _closing = true;
            ClientWebSocket ws = _ws;
            if (ws != null)
            {
                try
                {
                    if (graceful && ws.State == WebSocketState.Open)
                    {
                        lock (_sendLock)
                        {
                            ws.CloseAsync(WebSocketCloseStatus.NormalClosure, "bye", CancellationToken.None).Wait(1000);
                        }
                    }
                    else
                    {
                        ws.Abort();
                    }
                }
                catch { }
            }
            _retrySignal.Set();
            _queueSignal.Set();
        }

        /// <summary>
        /// Queues a message; it goes out in order as soon as there is a connection, priority ones
        /// before the others.
        /// </summary>
        public void WSSendQ(object msg, bool isPriority = false)
        {
            string json = JsonConvert.SerializeObject(msg);
            lock (_queue)
            {
                if (isPriority)
                {
                    LinkedListNode<KeyValuePair<string, bool>> node = _queue.First;
                    while (node != null && node.Value.Value)
                    {
                        node = node.Next;
                    }
                    if (node == null)
                    {
                        _queue.AddLast(new KeyValuePair<string, bool>(json, true));
                    }
                    else
                    {
                        _queue.AddBefore(node, new KeyValuePair<string, bool>(json, true));
                    }
                }
                else
                {
                    _queue.AddLast(new KeyValuePair<string, bool>(json, false));
                }
            }
            _queueSignal.Set();
        }

        /// <summary>
        /// Sends a message now, on a worker thread when async; without a connection it is dropped.
        /// </summary>
        public void WSSend(object msg, bool async)
        {
            string json = JsonConvert.SerializeObject(msg);
            if (!IsConnected)
            {
                Log("Not connected, message dropped: " + json, LogLevel.Debug);
                return;
            }
            if (async)
            {
                ThreadPool.QueueUserWorkItem(state => SendNow(json));
            }
            else
            {
                SendNow(json);
            }
        }

        /// <summary>
        /// Drops the queued messages and the users of the signed-out session.
        /// </summary>
        public void ClearData()
        {
            lock (_queue)
            {
                _queue.Clear();
            }
            RainUsers.Clear();
        }

        private static void Log(string text, LogLevel level)
        {
            Globals.ThisAddIn?.log(text, level);
        }

        private static void StartExe()
        {
            try
            {
                if (AddinClient.GetRainClassroomProcessID() == 0)
                {
                    string exePath = AddinClient.GetExePath();
                    if (!string.IsNullOrEmpty(exePath) && File.Exists(exePath))
                    {
                        Process.Start(exePath);
                    }
                }
            }
            catch (Exception ex)
            {
                Log("Start companion program Failed. " + ex.Message, LogLevel.Error);
            }
        }

        private bool SendNow(string json)
        {
            lock (_sendLock)
            {
                ClientWebSocket ws = _ws;
                if (ws == null || ws.State != WebSocketState.Open)
                {
                    return false;
                }
                try
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(json);
                    ws.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
                    Log("Send " + json, LogLevel.Verbose);
                    return true;
                }
                catch (Exception ex)
                {
                    Log("Send Failed. " + ex.Message, LogLevel.Error);
                    try
                    {
                        ws.Abort();
                    }
                    catch { }
                    return false;
                }
            }
        }

        private void ConnectionLoop()
        {
            while (!_closing)
            {
                ClientWebSocket ws = new ClientWebSocket();
                try
                {
                    ws.ConnectAsync(_uri, CancellationToken.None).Wait();
                }
                catch (Exception ex)
                {
                    Log("Connect to " + _uri + " Failed. " + (ex.InnerException ?? ex).Message, LogLevel.Debug);
                }
                if (ws.State == WebSocketState.Open && !_closing)
                {
                    _ws = ws;
                    RetryConnExe = false;
                    Log("Connected to " + _uri, LogLevel.Info);
                    Thread sender = new Thread(SendLoop) { IsBackground = true, Name = "RainMessager.Send" };
                    sender.Start(ws);
                    try
                    {
                        Connected?.Invoke();
                    }
                    catch (Exception ex)
                    {
                        Log("Connected handler Failed. " + ex.ToString(), LogLevel.Error);
                    }
                    ReceiveLoop(ws);
                    _queueSignal.Set();
                    sender.Join(1000);
                    Log("Disconnected from " + _uri, LogLevel.Info);
                }
                _ws = null;
                try
                {
                    ws.Dispose();
                }
                catch { }
                if (_closing)
                {
                    break;
                }
                RetryConnExe = true;
                _retrySignal.WaitOne(RetryInterval);
            }
            RetryConnExe = false;
        }

        private void ReceiveLoop(ClientWebSocket ws)
        {
            byte[] buffer = new byte[8192];
            MemoryStream message = new MemoryStream();
            try
            {
                while (ws.State == WebSocketState.Open && !_closing)
                {
                    WebSocketReceiveResult result = ws.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None).Result;
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        break;
                    }
                    message.Write(buffer, 0, result.Count);
                    if (!result.EndOfMessage)
                    {
                        continue;
                    }
                    string json = Encoding.UTF8.GetString(message.ToArray());
                    message.SetLength(0);
                    OnMessage(json);
                }
            }
            catch (Exception ex)
            {
                if (!_closing)
                {
                    Log("Receive Failed. " + (ex.InnerException ?? ex).Message, LogLevel.Debug);
                }
            }
        }

        private void OnMessage(string json)
        {
            JObject msg;
            try
            {
                msg = JObject.Parse(json);
            }
            catch (Exception ex)
            {
                Log("Bad message from companion program: " + json + " " + ex.Message, LogLevel.Error);
                return;
            }
            string cmd = (string)msg["cmd"];
            if (cmd == "heartbeat")
            {
                Globals.ThisAddIn?.LogHeartBeat("receive", json);
                return;
            }
            Log("Receive " + json, LogLevel.Verbose);
            if (cmd == "remoteconnected")
            {
                ConnectedServer = (bool?)msg["connected"] ?? false;
            }
            MessageReceived?.Invoke(msg);
        }

        /// <summary>
        /// Delivers the queue while the connection lasts; a message whose send fails stays first in
        /// the queue for the next connection. A heartbeat goes out when nothing was sent for a while.
        /// </summary>
        private void SendLoop(object state)
        {
            ClientWebSocket ws = (ClientWebSocket)state;
            while (!_closing && ws.State == WebSocketState.Open)
            {
                string json = null;
                LinkedListNode<KeyValuePair<string, bool>> node = null;
                lock (_queue)
                {
                    if (_queue.Count > 0)
                    {
                        node = _queue.First;
                        json = node.Value.Key;
                    }
                }
                if (json == null)
                {
                    if (!_queueSignal.WaitOne(HeartBeatInterval) && ws.State == WebSocketState.Open)
                    {
                        string heartBeat = JsonConvert.SerializeObject(new { act = "heartbeat" });
                        if (SendNow(heartBeat))
                        {
                            Globals.ThisAddIn?.LogHeartBeat("send", heartBeat);
                        }
                    }
                    continue;
                }
                if (!SendNow(json))
                {
                    break;
                }
                lock (_queue)
                {
                    if (node.List == _queue)
                    {
                        _queue.Remove(node);
                    }
                }
            }
        }
    }
}
