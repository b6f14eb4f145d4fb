/*
 * Declares the callback signatures that the match system, replay recorder, networking and GUI code
 * pass around. Each delegate only fixes a parameter list and return type, so any method of that
 * shape can be attached as a handler.
 */
using System;
using UnityEngine;

public delegate void NotifyEvent();

// match system
public delegate void GameFrameEvent();
public delegate void GameStateEvent(GameState state);
public delegate void EventTrigger(EventInfo e);
public delegate void BallControlEvent(BallControlType type, Anim anim);

// replay
public delegate void RecorderEvent();
public delegate void PlayKeyEvent(TransformKeyFrame key);
/// <summary>
/// Unlike PlayKeyEvent, which takes a key frame, this one returns one, so its handler supplies the
/// frame.
/// </summary>
public delegate TransformKeyFrame CreateKeyEvent();

// network
public delegate void HttpEvent(WWW www);
public delegate void TCPSocketEvent(IOHandler handler);
public delegate void TCPSocketErrorEvent(IOHandler handler, Exception e);
public delegate void TCPClientEvent();

// gui
public delegate void MsgBoxEvent(bool response);
public delegate void IconHandlerEvent(EventIconHandler sender);
public delegate void DataBindingEventHandler(object sender);
public delegate void NewRowAddedEventHandler(object sender, GridRow row);
public delegate void RowIndexChangedEventHandler(object sender, GridRow row);
public delegate int RowCompareEvent(string key, GridRow rowA, GridRow rowB);
