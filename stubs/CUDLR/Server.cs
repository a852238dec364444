// Stands in for CUDLR's Server (the remote console's web server), written from the game's calls: the
// in-game Console instantiates it from its prefab under itself. It answers HTTP on
// http://127.0.0.1:<Port>/ (CUDLR_PORT overrides Port, see README.md): "/" is a page with a form to run a
// command line, and GET /console/run?command=<line> runs the line and answers the console's output lines
// logged by the run, one a line. Lines are queued as the game's QueuedCommand and run on the main thread
// in Update; the HTTP answer waits for that run.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading;
using UnityEngine;

namespace CUDLR
{
	public class Server : MonoBehaviour
	{
		public int Port = 55055;

		private const string PORT_VARIABLE = "CUDLR_PORT";
		private const int RUN_TIMEOUT_MS = 10000;
		private const string PAGE =
			"<!DOCTYPE html><html><head><title>Console</title></head><body>" +
			"<form action=\"/console/run\" method=\"get\"><input name=\"command\" autofocus size=\"60\"> " +
			"<input type=\"submit\" value=\"Run\"></form></body></html>";

		/// <summary>A line received over HTTP, waiting for the main thread to run it.</summary>
		private class Request
		{
			public string line;
			public QueuedCommand queued;
			public readonly List<string> output = new List<string>();
			public readonly ManualResetEventSlim done = new ManualResetEventSlim(false);
		}

		private HttpListener m_Listener;
		private ConcurrentQueue<Request> m_Requests;

		private void Awake()
		{
			int port;
			if (int.TryParse(Environment.GetEnvironmentVariable(PORT_VARIABLE), out port))
				Port = port;

			m_Requests = new ConcurrentQueue<Request>();
			m_Listener = new HttpListener();
			m_Listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
			try
			{
				m_Listener.Start();
			}
			catch (HttpListenerException e)
			{
				Debug.LogError("[CUDLR] cannot listen on port " + Port + ": " + e.Message);
				m_Listener = null;
				return;
			}

			HttpListener listener = m_Listener;
			new Thread(() => Listen(listener)) { IsBackground = true, Name = "CUDLR Server" }.Start();
			Debug.Log("[CUDLR] remote console at http://127.0.0.1:" + Port + "/");
		}

		private void Update()
		{
			Request request;
			while (m_Requests != null && m_Requests.TryDequeue(out request))
			{
				Action<string> collect = request.output.Add;
				Console.OnChange += collect;
				try
				{
					Console.Run(request.queued, request.line);
				}
				finally
				{
					Console.OnChange -= collect;
					request.done.Set();
				}
			}
		}

		private void OnApplicationQuit()
		{
			Stop();
		}

		private void OnDestroy()
		{
			Stop();
		}

		private void Stop()
		{
			if (m_Listener == null)
				return;

			m_Listener.Close();
			m_Listener = null;

			Request request;
			while (m_Requests.TryDequeue(out request))
				request.done.Set();
		}

		/// <summary>Answers requests one at a time until the listener is closed (runs on its own thread).</summary>
		private void Listen(HttpListener listener)
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
				{
					return;
				}

				try
				{
					Answer(context);
				}
				catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException)
				{
					// The client went away or the listener closed mid-answer.
				}
			}
		}

		private void Answer(HttpListenerContext context)
		{
			string path = context.Request.Url.AbsolutePath;
			if (path == "/")
			{
				Respond(context, 200, "text/html", PAGE);
			}
			else if (path == "/console/run")
			{
				Request request = new Request();
				request.line = context.Request.QueryString["command"] ?? string.Empty;
				request.queued = Console.Find(request.line);
				m_Requests.Enqueue(request);

				if (request.done.Wait(RUN_TIMEOUT_MS))
				{
					Respond(context, 200, "text/plain", string.Join("\n", request.output));
				}
				else
				{
					Respond(context, 504, "text/plain", "the game did not run the command in time");
				}
			}
			else
			{
				Respond(context, 404, "text/plain", "not found");
			}
		}

		private static void Respond(HttpListenerContext context, int status, string contentType, string body)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(body);
			context.Response.StatusCode = status;
			context.Response.ContentType = contentType + "; charset=utf-8";
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.OutputStream.Close();
		}
	}
}
