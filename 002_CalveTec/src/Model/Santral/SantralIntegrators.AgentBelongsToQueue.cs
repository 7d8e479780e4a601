/*
 * Finds the call queues that a given extension belongs to by posting to a queue-listing URL and
 * scanning the returned JSON. It runs only while the class's shared socket is connected, and it
 * takes its bearer token from application settings, calling createToken first when the stored
 * expiry has passed. Matching queue names are trimmed and joined into one comma-terminated string.
 * Every other outcome, including any exception, yields an empty string.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CalveTec.Logger;
using CalveTec.Model;
using CalveTec.Model.Santral;
using CalveTec.Properties;
using Notifications.Wpf;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using static System.Net.Mime.MediaTypeNames;



namespace CalveTec.Model.Santral
{
	public partial class SantralIntegrators
	{

		[HandleProcessCorruptedStateExceptions]
		public async Task<string> AgentBelongsToQueue(string URL, string extenname)
		{
			try
			{
				if (socket !=null)
				{
					if (socket.Connected)
					{
					
						
						List<string>  ListOfQueueNames = new List<string>();
						using (HttpClient client = new HttpClient())
						{


							DateTime DateTimestamp = DateTime.Now;



							// The token is refreshed only when the stored expiry is earlier than
							// now, and the header below reads Settings.Default.Token after this
							// await.
							if (Settings.Default.ExpireTime < DateTimestamp)//expire olmuşsa
							{
								await createToken();
							}

							Uri uri = new Uri(URL);
							HttpRequestMessage message = new HttpRequestMessage(HttpMethod.Post, uri);
							message.Headers.Add("Authorization", "Bearer " + Settings.Default.Token);
							HttpResponseMessage res = await client.SendAsync(message).ConfigureAwait(false);
							string result = await res.Content.ReadAsStringAsync();


							if (!String.IsNullOrEmpty(result))
							{
								

								dynamic wallobj = JObject.Parse(result.ToString());


								var wallpp = wallobj.queues;

								// The response must be an object with a "queues" array of objects;
								// the enumerator is disposed in the finally block below.
								IEnumerator<JObject> enuwallpps = ((JArray)JArray.Parse(wallpp.ToString())).Children<JObject>().GetEnumerator();



								try
								{
									while (enuwallpps.MoveNext())
									{
										JObject wallppss = enuwallpps.Current;
										foreach (JProperty property in wallppss.Properties())
										{
											string name = property.Name.ToString();
											string value = property.Value.ToString();


											// Only the "queuename" property starts the agent scan,
											// so value holds that queue's name, and the agents
											// array is read from the same queue object.
											if (!String.IsNullOrEmpty(name) && name.Equals("queuename"))
											{
												dynamic bbj = JObject.Parse(wallppss.ToString());


												var ss = bbj.agents;

										

												foreach (JObject appss in ((JArray)JArray.Parse(ss.ToString())).Children<JObject>())
												{

													dynamic aabj = JObject.Parse(appss.ToString());


													// The trimming form depends on the RegisterName
													// length. Above 11 characters, the first 17
													// characters of the queue name are dropped, and
													// Substring throws for shorter names, which lands in
													// the catch below. Otherwise "queue-sales" becomes
													// "sales".
													if (Settings.Default.RegisterName.Length > 11)
													{
														if (((aabj != null) && aabj.agent == extenname))
														{

															ListOfQueueNames.Add(value.Substring(17));
														}
													}
													else
													{
														if (((aabj != null) && aabj.agent == extenname))
														{
															ListOfQueueNames.Add(value.Replace("queue-", ""));
														}


													}



												}

											}

										}

										


									}

									if(ListOfQueueNames.Count > 0)
									{
										// Each name is followed by a comma, so queues "sales" and
										// "support" give "sales,support," with the trailing comma
										// kept.
										StringBuilder wallres = new StringBuilder();
										foreach(string al in ListOfQueueNames)
										{
											wallres.Append(al);
											wallres.Append(",");
										}




										ListOfQueueNames.Clear();
										return wallres.ToString();
									}
									else
									{
										ListOfQueueNames.Clear();
										return string.Empty;
									}									
								}
								finally
								{
									if (enuwallpps != null)
									{
										enuwallpps.Dispose();
									}
								}




							}
							else
							{

								return string.Empty;
							}



						}
					}
					else
					{
						return string.Empty;
					}
				}
				else
				{
					return string.Empty;
				}
									

			}
			catch (WebException ex)
			{
				// Errors are logged and returned as an empty string, the same result as having no
				// queue membership.
				Log4Net.log4galtezo.Error("Dahilinin Kuyruk listesinde olup olmadığı get yöntemiyle elde ederken hata ile karşılaşıldı " + ex.Message);
				return string.Empty;
			}
			catch (Exception ex)
			{
				Log4Net.log4galtezo.Error("Dahilinin Kuyruk listesindeki olup olmadığı get yöntemiyle elde ederken hata ile karşılaşıldı " + ex.Message);
				return string.Empty;
			}
		}
	}
}
