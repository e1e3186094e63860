/*
 * Sets up Firebase messaging and analytics for a component that persists across scenes and is
 * reachable through the static f_base. Start launches the dependency check, and only when it
 * reports Available does InitializeFirebase subscribe to the topic, hook the message and token
 * handlers and configure analytics; OnDestroy unhooks those handlers. Async Firebase calls report
 * through LogTaskCompletion, and every log line goes through DebugLog. The Analytics methods are
 * standalone event loggers for other objects to call.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Threading.Tasks;
using Firebase;
using Firebase.Analytics;
using Firebase.Messaging;
using UnityEngine.UI;
using System;

public class firebase : MonoBehaviour
{

    public GameObject gameNameText;
    public GameObject gameIdentifierText;

    public string gameName;
    public string gameIdentifier;
    public string usergameName;
    public string usergameIdentifier;

    public string[] userDataArray;

    /// <summary>
    /// Becomes true only at the end of InitializeFirebase, so it stays false if the dependency
    /// check does not report Available.
    /// </summary>
    protected bool firebaseInitialized = false;

    public static firebase f_base;

    Color col;


    /// <summary>
    /// Holds UnavailableOther until the continuation in Start writes the check result.
    /// </summary>
    DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;
    string topic = "TestTopic";


    void Start()
    {
        // The static reference is set in Start rather than Awake, so other objects reading it
        // during their own Awake see null.
        f_base = this;


        ConsoliAds.Instance.initialize (true);
		// InitializeFirebase runs only when the status is Available; any other status is just
		// logged with LogError.
		Firebase.FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
           {
            dependencyStatus = task.Result;
            if (dependencyStatus == DependencyStatus.Available)
            {
                InitializeFirebase();
            }
            else
            {
                Debug.LogError("Could not resolve all Firebase dependencies: " + dependencyStatus);
                        // Firebase Unity SDK is not safe to use here.
            }
        });


        {
             //Login 
              FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLogin);
        }

       
    }

    public void PlayGame()
    {
        // The subscription result is only logged, not returned to the caller.
        FirebaseMessaging.SubscribeAsync(topic).ContinueWith(task =>
        {
            LogTaskCompletion(task, "SubscribeAsync");
        });
        
    }



    // Update is called once per frame
    void Update()
    {
       
       
    }

    /// <summary>
    /// Canceled and faulted are checked before IsCompleted because a canceled or faulted task also
    /// reports IsCompleted as true; only a task that ran to completion returns true.
    /// </summary>
    protected bool LogTaskCompletion(Task task, string operation)
    {
        bool complete = false;
        if (task.IsCanceled)
        {
            DebugLog(operation + " canceled.");
        }
        else if (task.IsFaulted)
        {
            DebugLog(operation + " encounted an error.");
            // Flatten unwraps nested AggregateExceptions so each underlying exception is logged
            // separately, prefixed with the messaging error name when it is a FirebaseException.
            foreach (Exception exception in task.Exception.Flatten().InnerExceptions)
            {
                string errorCode = "";
                FirebaseException firebaseEx = exception as FirebaseException;
                if (firebaseEx != null)
                {
                    errorCode = string.Format("Error.{0}: ",
                        ((Firebase.Messaging.Error)firebaseEx.ErrorCode).ToString());
                }
                DebugLog(errorCode + exception.ToString());
            }
        }
        else if (task.IsCompleted)
        {
            DebugLog(operation + " completed");
            complete = true;
        }
        return complete;
    }


    private void Awake()
    {
        // Keeps this object, and with it the handlers registered on Firebase's static events,
        // alive when scenes change.
        DontDestroyOnLoad(transform.gameObject);
    }

    void InitializeFirebase()
    {
        FirebaseMessaging.TokenRegistrationOnInitEnabled = false;
        FirebaseMessaging.MessageReceived += OnMessageReceived;
        FirebaseMessaging.TokenReceived += OnTokenReceived;
        FirebaseMessaging.SubscribeAsync(topic).ContinueWith(task =>
        {
            LogTaskCompletion(task, "SubscribeAsync");
        });
        DebugLog("Firebase Messaging Initialized");

        FirebaseMessaging.RequestPermissionAsync().ContinueWith(task =>
        {
            LogTaskCompletion(task, "RequestPermissionAsync");
        });

        FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);
        FirebaseAnalytics.SetUserProperty(
          FirebaseAnalytics.UserPropertySignUpMethod,
          "Google");

        // Set a User ID for user-level analytics.
        FirebaseAnalytics.SetUserId("TestMasUser");
        // With TimeSpan(hours, minutes, seconds), a session needs 10 seconds of activity to count
        // and ends after 30 minutes of inactivity.
        FirebaseAnalytics.SetMinimumSessionDuration(new TimeSpan(0, 0, 10));
        FirebaseAnalytics.SetSessionTimeoutDuration(new TimeSpan(0, 30, 0));

        firebaseInitialized = true;
                            
    }

    // Handle incoming FCM messages.
    public virtual void OnMessageReceived(object sender, MessageReceivedEventArgs e)
    {
        DebugLog("Received a new message");
        var notification = e.Message.Notification;
        // Notification is null for data-only messages, so title and body are logged only when it
        // is present.
        if (notification != null)
        {
            DebugLog("title: " + notification.Title);
            DebugLog("body: " + notification.Body);
        }

        if (e.Message.From.Length > 0)
            DebugLog("from: " + e.Message.From);

        if (e.Message.Link != null)
        {
            DebugLog("link: " + e.Message.Link.ToString());
        }
        if (e.Message.Data.Count > 0)
        {
            DebugLog("data:");
            foreach (KeyValuePair<string, string> iter in e.Message.Data)
            {
                DebugLog("  " + iter.Key + ": " + iter.Value);
            }


        }


    }

    // Handle token updates.
    public virtual void OnTokenReceived(object sender, TokenReceivedEventArgs token)
    {
        DebugLog("Received Registration Token: " + token.Token);
    }


    /// <summary>
    /// FirebaseMessaging events are static, so unhooking here stops them from calling into a
    /// destroyed component.
    /// </summary>
    public void OnDestroy()
    {
        FirebaseMessaging.MessageReceived -= OnMessageReceived;
        FirebaseMessaging.TokenReceived -= OnTokenReceived;
    }



    //Analytics Data Collection
    public void AnalyticsLogin()
    {
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLogin);
    }

    public void AnalyticsProgress(int lvl)
    {
        // The parameter name carries the level: for lvl 3 this logs the event progress with a
        // parameter named percent3 set to 0.4.
        FirebaseAnalytics.LogEvent("progress", "percent" +lvl, 0.4f);
    }

    public void AnalyticsScore()
    {
        FirebaseAnalytics.LogEvent(
          FirebaseAnalytics.EventPostScore, FirebaseAnalytics.ParameterScore, 42);
    }

    public void AnalyticsGroupJoin()
    {
        FirebaseAnalytics.LogEvent(
          FirebaseAnalytics.EventJoinGroup,
          FirebaseAnalytics.ParameterGroupId, "spoon_welders");
    }

    public void AnalyticsLevelUp()
    {
        FirebaseAnalytics.LogEvent(
          FirebaseAnalytics.EventLevelUp,
          new Parameter[]{
            new Parameter(FirebaseAnalytics.ParameterLevel, 5L),
            new Parameter(FirebaseAnalytics.ParameterCharacter, "mrspoon"),
            new Parameter("hit_accuracy", 3.14f)
          });
    }


    public void ResetAnalyticsData()
    {
        FirebaseAnalytics.ResetAnalyticsData();

    }

    public Task<string> DisplayAnalyticsInstanceId()
    {
        // ContinueWith here yields a task of a task; returning the original task inside and
        // calling Unwrap gives the caller a Task<string> that completes, faults or cancels like
        // the fetch itself.
        return FirebaseAnalytics.GetAnalyticsInstanceIdAsync().ContinueWith(
          task =>
          {
                // Analytics-specific instance ID needs to be fetched via its own
                // API and doesn't use the Instance ID API in firebase-messaging.
                if (task.IsCanceled)
            {
                    DebugLog("App instance ID fetch was canceled.");
            }
            else if (task.IsFaulted)
            {
                    DebugLog(string.Format("Encounted an error fetching app instance ID {0}",
                task.Exception.ToString()));
            }
            else if (task.IsCompleted)
            {
                    DebugLog(String.Format("App instance ID: {0}", task.Result));
            }
                return task;
          }).Unwrap();
    }


    /// <summary>
    /// Writes every DebugLog message of this class to the log.
    /// </summary>
    public void DebugLog(string s)
    {
        Debug.Log(s);
    }

    public void loginButtonPressedFunc()
    {
        // Both objects must carry a Text component; their current text is copied into the fields
        // once and not tracked afterwards.
        gameName = gameNameText.GetComponent<Text>().text;
        gameIdentifier = gameIdentifierText.GetComponent<Text>().text;
    }


}
