/*
 * Moves one financial-year data folder between two machines over a single TCP connection. Upload
 * listens on the configured port and zips the folder named by the FinancialYear setting into a
 * marker-named temporary file. It sends a 4-byte name length, the ASCII file name, then the zip
 * bytes. Download connects to the configured address and reads until the peer closes. It then
 * writes the zip to the current directory, extracts it into a folder and points the FinancialYear
 * setting at that folder. Upload must already be waiting when Download connects, and both methods
 * record their outcome in remoteResult.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO.Compression;

using generalTools;

namespace LocalLibrary
{
    public class RemoteControl
    {
        Tools Tool = new Tools();
        Property Prt = new Property();
        Properts Prt2 = new Properts();
        /// <summary>
        /// file holds the temporary zip name that Upload builds, so its error path can delete the
        /// file; pattern marks temporary zip names, and Download strips it again to recover the
        /// folder name.
        /// </summary>
        string file = "",
               pattern = "0tmpZIPtcp12";

        /// <summary>
        /// Holds the same value that the most recent Download or Upload call returned.
        /// </summary>
        public bool remoteResult = false;

        #region Inner

        [StructLayout(LayoutKind.Auto)]
        private struct ClientConnection
        {
            public Socket Client;
        }

        [StructLayout(LayoutKind.Auto)]
        private struct ServerConnection
        {
            public Socket Server;
        }

        /// <summary>
        /// Tears the socket down with every step in its own try block, so a step that throws (for
        /// example on an already closed socket) does not skip the rest; no exception leaves this
        /// method.
        /// </summary>
        private static void CloseClient(ref ClientConnection connection)
        {
            try
            {
                connection.Client.Shutdown(SocketShutdown.Both);
            }
            catch (Exception e)
            {
            }

            try
            {
                connection.Client.Dispose();
            }
            catch (Exception e)
            {
            }

            try
            {
                connection.Client.Close();
            }
            catch (Exception e)
            {
            }

            try
            {
                connection.Client.Shutdown(SocketShutdown.Both);
            }
            catch (Exception e)
            {
            }

            try
            {
                connection.Client.Dispose();
            }
            catch (Exception e)
            {
            }

            try
            {
                connection.Client.Close();
            }
            catch (Exception e)
            {
            }

            try
            {
                connection.Client.Shutdown(SocketShutdown.Both);
            }
            catch (Exception e)
            {
            }

            try
            {
                connection.Client.Dispose();
            }
            catch (Exception e)
            {
            }

            try
            {
                connection.Client.Close();
            }
            catch (Exception e)
            {
            }
        }
        /// <summary>
        /// Works like CloseClient on the server side: after Upload accepts a client it runs on the
        /// accepted connection, and if Upload fails before accepting it runs on the listening
        /// socket.
        /// </summary>
        private static void CloseServer(ref ServerConnection connection)
        {
            try
            {
                IPEndPoint ip = new IPEndPoint(0, 0);
            }
            catch
            {
            }
            try
            {
                connection.Server.Bind(null);
            }
            catch (Exception e)
            {
            }

            try
            {
                connection.Server.Shutdown(SocketShutdown.Both);
            }
            catch (Exception e)
            {
            }

            try
            {
                connection.Server.Dispose();
            }
            catch (Exception e)
            {
            }

            try
            {
                connection.Server.Close();
            }
            catch (Exception e)
            {
            }

            try
            {
                connection.Server.Shutdown(SocketShutdown.Both);
            }
            catch (Exception e)
            {
            }

            try
            {
                connection.Server.Dispose();
            }
            catch (Exception e)
            {
            }

            try
            {
                connection.Server.Close();
            }
            catch (Exception e)
            {
            }

            try
            {
                connection.Server.Shutdown(SocketShutdown.Both);
            }
            catch (Exception e)
            {
            }

            try
            {
                connection.Server.Dispose();
            }
            catch (Exception e)
            {
            }

            try
            {
                connection.Server.Close();
            }
            catch (Exception e)
            {
            }
        }

        #endregion Inner


        #region Client

        public bool Download()
        {
            ClientConnection client;
            int receiveLength = 0;

            client.Client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.IP );

            try
            {
                // The address comes from the RemoteAccessID setting passed through Tool.DecriptIP;
                // the port comes from RemoteAccessKey, the same setting Upload listens on.
                IPAddress ipAddress = IPAddress.Parse(Tool.DecriptIP(Prt2.Get_String("RemoteAccessID")));
                IPEndPoint ip = new IPEndPoint(ipAddress, Prt2.Get_Int("RemoteAccessKey"));

                client.Client.Connect(ip);

                MemoryStream received = new MemoryStream();
                byte[] chunk = new byte[5120000];

                int read;
                // Receive returns 0 only after the sender shuts down its side, so the whole
                // message is buffered before parsing; Upload closes the connection through
                // CloseServer right after sending.
                while ((read = client.Client.Receive(chunk, 0, chunk.Length, SocketFlags.None)) > 0)
                    received.Write(chunk, 0, read);
                byte[] buffer = received.ToArray();
                receiveLength = buffer.Length;
                // The header is the name length in machine byte order, as written by
                // BitConverter.GetBytes in Upload, followed by the ASCII name.
                int fileNameLength = BitConverter.ToInt32(buffer, 0);

                // GetFileName keeps only the last path component, so the zip is written into the
                // current directory.
                string fileName = Path.GetFileName(Encoding.ASCII.GetString(buffer, 4, fileNameLength));

                BinaryWriter bw = new BinaryWriter(File.Open(fileName, FileMode.Create));

                // For example, a 19-character name such as 0tmpZIPtcp12FY1.pos and 1023 received
                // bytes give 1000 zip bytes starting at offset 23.
                bw.Write(buffer, 4 + fileNameLength, receiveLength - 4 - fileNameLength);
                try
                {
                    bw.Dispose();
                }
                catch (Exception e)
                {
                }
                try
                {
                    bw.Close();
                }
                catch (Exception e)
                {
                }
                try
                {
                    bw.Dispose();
                }
                catch (Exception e)
                {
                }
                try
                {
                    bw.Close();
                }
                catch (Exception e)
                {
                }

                CloseClient(ref client);

                // The zip is found by the marker and the first match is taken; if nothing matches,
                // indexing [0] throws and the catch below reports the error.
                FileInfo zipFile = new FileInfo(Directory.GetFiles(Directory.GetCurrentDirectory(), "*" + pattern + "*", SearchOption.TopDirectoryOnly)[0]);
                // Removing the marker and the extension recovers the folder name:
                // 0tmpZIPtcp12FY1.pos becomes FY1.
                string finalFolder = zipFile.Name.Replace(pattern, "").Replace(zipFile.Extension, "");

                try
                {
                    // Any folder with the same name is removed with its contents, so extraction
                    // starts empty; a missing folder throws, and that is ignored.
                    Directory.Delete(finalFolder, true);
                }
                catch (Exception e8)
                {
                }
                Directory.CreateDirectory(finalFolder);

                // Upload builds the archive without its base directory, so the entries land
                // directly inside finalFolder.
                ZipFile.ExtractToDirectory(zipFile.Name, finalFolder);

                try
                {
                    zipFile.Delete();
                }
                catch (Exception e9)
                {
                }

                // The extracted folder becomes the current FinancialYear setting.
                Prt2.Set_String(key.FinancialYear, finalFolder);

                remoteResult = true;

                return true;
            }
            catch (Exception e1)
            {
                // On any failure the socket is closed, the outcome is recorded as false and the
                // message is shown under the PosWare caption.
                CloseClient(ref client);

                remoteResult = false;

                MessageBox.Show(e1.Message, system.PosWare.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Error); 

                return false;
            }
        }

        #endregion Client

        #region Server
        public bool Upload()
        {
            ServerConnection server;

            server.Server = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.IP);

            try
            {
                int port = Prt2.Get_Int("RemoteAccessKey");
                IPAddress ipAddress = IPAddress.Any;
                IPEndPoint ip = new IPEndPoint(ipAddress, port);

                server.Server.Bind(ip);
                server.Server.Listen(port);

                Socket listener = server.Server;
                // Only one client is accepted; the accepted socket replaces the listener in
                // server, so later CloseServer calls act on the connection, and the listener is
                // closed so no further clients connect.
                server.Server = listener.Accept();
                listener.Close();

                // With FinancialYear set to FY1, this names 0tmpZIPtcp12FY1.pos in the current
                // directory.
                file = pattern + Prt2.Get_String(key.FinancialYear) + ".pos";
                try
                {
                    // A leftover file is removed first because ZipFile.CreateFromDirectory throws
                    // when the destination already exists.
                    File.Delete(file);
                }
                catch (Exception e0)
                {
                }
                // includeBaseDirectory is false, so the entries are relative to the folder
                // contents, which matches how Download extracts them.
                ZipFile.CreateFromDirectory(Prt2.Get_String(key.FinancialYear), file, CompressionLevel.Optimal, false);

                byte[] fileName = Encoding.ASCII.GetBytes(file);
                byte[] fileNameLength = BitConverter.GetBytes(fileName.Length);
                byte[] fileContent = File.ReadAllBytes(file);
                // The layout is length, name, content, exactly as Download parses it.
                byte[] clientData = new byte[4 + fileName.Length + fileContent.Length];

                fileNameLength.CopyTo(clientData, 0);
                fileName.CopyTo(clientData, 4);
                fileContent.CopyTo(clientData, 4 + fileName.Length);

                server.Server.Send(clientData);

                // Closing the connection ends Download's receive loop, and only then is the
                // temporary zip deleted.
                CloseServer(ref server);
                try
                {
                    File.Delete(file);
                }
                catch (Exception e0)
                {
                }

                remoteResult = true;

                return true;
            }
            catch(Exception e4)
            { 
                // On the failure path the socket is closed, any partial zip is deleted and the
                // error is shown before returning false.
                CloseServer(ref server);

                CloseServer(ref server);
                try
                {
                    File.Delete(file);
                }
                catch (Exception e0)
                {
                }

                MessageBox.Show(e4.Message, system.PosWare.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Error);

                remoteResult = false;

                return false;
            }
        }

        #endregion Server
    }
}
