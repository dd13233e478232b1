/*
 * Parses a discovered service URL into name=value variables and a masked device code. Plugin uses
 * these to decide whether a service becomes a communication node.
 */
using System;
using System.Collections.Generic;

namespace Calderix.Communication {
    public class SrvlocEventArgs : EventArgs {

        public SrvlocEventArgs(string ip, string url) {
            this.url = url;
            this.ip = ip;
            this.vars = new Dictionary<string, string>();
            if (url.StartsWith("service:x-calderix://")) {
                // The text after the first 18 characters is split on semicolons. Each piece needs
                // an = sign; only the text before and between the first two = signs is kept.
                string[] vars = url.Substring(18).Split(';');
                this.vars = new Dictionary<string, string>();
                foreach (string var in vars) {
                    if (var.Contains("=")) {
                        string varName = "";
                        string varValue = "";
                        try {
                            varName = var.Split('=')[0].Trim();
                            varValue = var.Split('=')[1].Trim();
                        } catch { }
                        // Pieces with an empty name or value are skipped, so a trailing semicolon
                        // or a bare name= adds nothing.
                        if (varName != "" && varValue != "") {
                            this.vars.Add(varName, varValue);
                        }
                    }
                }
            }
            if (this.vars.ContainsKey("x-calderix-device")) {
                try {
                    // The first two characters are dropped as a prefix, the rest is read as hex,
                    // and the low four bits are cleared. For example, 0x0853 gives 0x850. If
                    // parsing fails, Device is 0.
                    device = Convert.ToInt32(this.vars["x-calderix-device"].Substring(2), 16);
                    device = device & 0xFFF0;
                } catch {
                    device = 0;
                }
            } else {
                device = 0;
            }
        }

        public Dictionary<string, string> Vars {
            get {
                return vars;
            }
        }

        public string Url {
            get {
                return url;
            }
        }

        public string IpAddress {
            get {
                return ip;
            }
        }

        public int Device {
            get {
                return device;
            }
        }

        public override string ToString() {
            return ip + " " + url;
        }

        // Class

        private int device;
        private string url;
        private string ip;
        private Dictionary<string, string> vars;
    }
}
