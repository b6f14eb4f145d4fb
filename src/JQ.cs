using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// JQuery benzeri animasyonlar uygulayabilmek için. :)
/// </summary>
public partial class JQ : MonoBehaviour {

    private static List<JQObject> _objects;
    private static List<JQObject> _removeList;

    void Awake() {
        _objects = new List<JQObject>();
        _removeList = new List<JQObject>();
    }

    /// <summary>
    /// Finished or cancelled animations are gathered first and removed after the loop, so the list
    /// is not changed while it is being walked.
    /// </summary>
    void Update() {
        if (_objects.Count > 0) {
            for (int i = 0; i < _objects.Count; i++) {
                var obj = _objects[i];
                if (!obj.isCancel) obj.Loop( Time.deltaTime);

                if (!obj.isActive || obj.isCancel) {
                    _removeList.Add(obj);
                }
            }
        }

        if (_removeList.Count > 0) {
            foreach (var o in _removeList) { _objects.Remove(o); }
            _removeList.Clear();
        }
    }

    /// <summary>
    /// Only one animation per control and operation should run: a new fade or move marks the older
    /// one cancelled, and Update drops it on the next frame without calling its callback.
    /// </summary>
    private static void CancelControlAction(BitControl control, string operation) {
        for (int i = 0; i < _objects.Count; i++) {
            var obj = _objects[i];
            if(obj is JQControl){
                var tc = obj as JQControl;
                if (tc.control == control && tc.operation == operation) {
                    tc.isCancel = true;
                }
            }
        }
    }

    /// <summary>
    /// Belirtilen controlde opacity deðerini startOpacity'e set eder ve belirtilen 
    /// deðere(endOpacity) kadar olan deðiþikliði geçiþli olarak animasyon halinde uygular.
    /// (b, 0 / 0, 255 / 2 : fade işleminin tamamlanma süresi / [function] : Bu fonksiyon isteğe bağlı olarak animasyon tamamlandığı zaman uygulanır.)
    /// </summary>
    /// <param name="control"></param>
    /// <param name="startOpacity"></param>
    /// <param name="endOpacity"></param>
    /// <param name="speed"></param>
    /// <param name="callBack"></param>
    public static void Fade(BitControl control, float startOpacity, float endOpacity, float speed, NotifyEvent callBack = null) {
        // The start opacity is applied first, so the overload below measures its direction from
        // that value.
        SetOpacity(control, startOpacity);
        Fade(control, endOpacity, speed, callBack);
    }

    /// <summary>
    /// Belirtilen controlde opacity deðerini endOpacity deðerine kadar geçiþli olarak animasyonla uygular.
    /// (b, 0 / 0, 255 / 2 : fade işleminin tamamlanma süresi / [function] : Bu fonksiyon isteğe bağlı olarak animasyon tamamlandığı zaman uygulanır.)
    /// </summary>
    /// <param name="control"></param>
    /// <param name="endOpacity"></param>
    /// <param name="speed"></param>
    /// <param name="callBack"></param>
    public static void Fade(BitControl control,  float endOpacity, float speed, NotifyEvent callBack = null) {
        var o = new JQControl();
        // If the control is already at the target opacity nothing is queued and the callback never
        // runs. endOpacity is clamped to 0..1, but the direction is worked out from the unclamped
        // value.
        o.isActive = (GetOpacity(control) != endOpacity);
        o.operation = "fade";
        o.control = control;
        o.endOpacity = Geom.ApplyLimit(endOpacity, 0, 1);
        o.speed = speed;
        o.callBack = callBack;
        if (GetOpacity(control) > endOpacity) {
            o.direction = -1;
        } else if (GetOpacity(control) < endOpacity) {
            o.direction = 1;
        }

        if (o.isActive) {
            CancelControlAction(o.control, o.operation);
            _objects.Add(o);
            // The control is made visible so a fade-in from hidden can be seen; a fade ending at 0
            // hides it again.
            control.Visible = true;
        }
    }

    /// <summary>
    /// Belirtilen controlü bulunduðu konuma göre belirtilen deðer ile (+ / -) x, y kordinatý olarak geçiþli olarak hareket ettirir.
    /// (b, 10 / class = '-10', ',-10 / 2 : x deðeri artar / class = '-10' ile x deðeri azalýr; ',-5' ile y deðeri azalýr; ',10' ile y deðeri artar, 2 : hareketin tamamlanma süresi / [function] : Bu fonksiyon isteğe bağlı olarak animasyon tamamlandığı zaman uygulanır.)
    /// </summary>
    /// <param name="control"></param>
    /// <param name="distance"></param>
    /// <param name="speed"></param>
    /// <param name="callBack"></param>
    public static void MoveX(BitControl control, float distance, string speed, NotifyEvent callBack = null) {
        var o = new JQControl();
        o.isActive = (distance != 0);
        o.operation = "move x";        
        o.control = control;
        o.currentPosition.x = control.Location.X;        
        o.targetPosition.x = control.Location.X + distance;
        // speed is a rate per second: "fast" means 100 and anything else 80. A 160-unit move at 80
        // therefore takes about 2 seconds.
        o.speed = (speed == "fast" ? 100f : 80f);
        o.callBack = callBack;
        if (control.Location.X > o.targetPosition.x) {
            o.direction = -1;
        } else if (control.Location.X < o.targetPosition.x) {
            o.direction = 1;
        }

        if (o.isActive) {
            CancelControlAction(o.control, o.operation);
            _objects.Add(o);
        }
    }

    /// <summary>
    /// Belirtilen controlü bulunduðu konuma göre belirtilen deðer ile (+ / -) y kordinatý olarak geçiþli olarak hareket ettirir.
    /// (b, 10 / class = '-10', ',-10 / 2 : y deðeri artar / class = '-10' ile y deðeri azalýr; ',-5' ile y deðeri azalýr; ',10' ile y deðeri artar, 2 : hareketin tamamlanma süresi / [function] : Bu fonksiyon isteğe bağlı olarak animasyon tamamlandığı zaman uygulanır.)
    /// </summary>
    /// <param name="control"></param>
    /// <param name="distance"></param>
    /// <param name="speed"></param>
    /// <param name="callBack"></param>
    public static void MoveY(BitControl control, float distance, string speed, NotifyEvent callBack = null) {
        var o = new JQControl();
        o.isActive = (distance != 0);
        o.operation = "move y";
        o.control = control;
        o.currentPosition.y = control.Location.Y;
        o.targetPosition.y = control.Location.Y + distance;
        // Here the slower rate is 25 rather than 80.
        o.speed = (speed == "fast" ? 100f : 25f);
        o.callBack = callBack;
        if (control.Location.Y > o.targetPosition.y) {
            o.direction = -1;
        } else if (control.Location.Y < o.targetPosition.y) {
            o.direction = 1;
        }

        if (o.isActive) {
            CancelControlAction(o.control, o.operation);
            _objects.Add(o);
        }
    }

    /// <summary>
    /// Belirtilen controlü belirtilen x & y kordinatlara hareket ettirir.
    /// </summary>
    /// <param name="control"></param>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="speed"></param>
    /// <param name="callBack"></param>
    public static void Move(BitControl control, float x, float y, float speed, NotifyEvent callBack = null) {
        // No cancelling is done and no zero-distance check, so an older "move" on the same control
        // keeps running alongside this one.
        var o = new JQControl();
        o.isActive = true;
        o.operation = "move";
        o.control = control;
        o.targetPosition = new Vector2(x, y);
        o.speed = speed;
        o.callBack = callBack;

        if (o.isActive) {            
            _objects.Add(o);
        }
    }

    public static void SetOpacity(BitControl control, float value) {
        Color c = control.Color;
        c.a = Geom.ApplyLimit(value, 0, 1);
        control.SetColor(c);
    }

    public static float GetOpacity(BitControl control) {
        return control.Color.a;
    }

    public static void SetPosition(BitControl control, string field, float value) {
        float x = control.Location.X;
        float y = control.Location.Y;
        if (field == "x") {
            x = value;
        } else if (field == "y") {
            y = value;
        }
        control.Location = new Bitverse.Unity.Gui.Point(x, y);
    }

    public static void Hide(BitControl control) { control.Visible = false; }
    public static void Show(BitControl control) { control.Visible = true; }


    /// <summary>
    /// Belirtilen zaman geçtikten sonra trigger edilecek bir tetikleyici oluþturur.
    /// </summary>
    /// <param name="time"></param>
    /// <param name="callBack"></param>
    public static void Trigger(float time, NotifyEvent callBack) {
        // Fires callBack once, the first frame at which the elapsed time reaches time. A time of 0
        // fires on the next Update.
        var m = new Trigger();
        m.isActive = true;
        m.callBack = callBack;
        m.time = time;

        _objects.Add(m);
    }

    /// <summary>
    /// Ekran kordinatlarýný world kordinatlara çevirir.
    /// </summary>
    /// <param name="cam"></param>
    /// <param name="yPosition"></param>
    /// <returns></returns>
    public static Vector3 ScreenToWorld(Camera cam, float yPosition = 0.0f) {
        Vector3 mousePosition = Input.mousePosition;
        // Unlike Gui.ScreenToWorld, the plane is raised to yPosition.
        mousePosition.z = cam.transform.position.y;

        float distance = 0.0f;
        Vector3 hitPoint = Vector3.zero;

        Ray ray = cam.ScreenPointToRay(mousePosition);
        Vector3 planePosition = new Vector3(0, yPosition, 0);

        Plane plane = new Plane(Vector3.up, planePosition);
        if (plane.Raycast(ray, out distance)) {
            hitPoint = ray.GetPoint(distance);
        }

        hitPoint.y = yPosition;

        return hitPoint;
    }

    public static Vector2 ScreenToWorld2D(Camera cam, float yPosition = 0.0f) {
        Vector3 temp = ScreenToWorld(cam, yPosition);
        return new Vector2(temp.x, temp.z);
    }
}


public class JQObject {
    public bool isActive = false;
    public bool isCancel = false;
    public NotifyEvent callBack;

    public virtual void Loop(float deltaTime){
        
    }
}

public class JQControl : JQObject {

    public BitControl control;
    public string operation;
    public float speed;    
    public int direction = 0;   //0 = durduruldu, 1 = ileri, -1 = geri
    public float endOpacity = 0;
    public Vector2 targetPosition;
    public Vector2 currentPosition;

    public override void Loop(float deltaTime) {
        if (operation == "fade") {
            var o = control.Color.a;
            // Fade speed is opacity per second: at speed 2, going from 0 to 1 takes 0.5 seconds.
            // The last step snaps exactly to endOpacity.
            float currentValue = o + (speed * deltaTime) * direction;
            JQ.SetOpacity(control, currentValue);
            if (direction == 1) { isActive = currentValue < endOpacity; } else { isActive = currentValue > endOpacity; }
            if (!this.isActive) {
                JQ.SetOpacity(control, endOpacity);
                if (endOpacity == 0) { control.Visible = false; }  
            }

        } else if (operation == "move") {
            Rect rect = control.AbsolutePosition;
            // The move works in absolute screen coordinates and snaps to the target once the next
            // step would overshoot it.
            Vector2 direction = (targetPosition - rect.position).normalized;
            rect.position += (direction * speed * deltaTime);            
            isActive = Vector2.Distance(targetPosition, rect.position) > speed * deltaTime;
            if (!isActive) { rect.position = targetPosition; }
            control.AbsolutePosition = rect;

        } else if (operation == "move x") {
            // The position is tracked in currentPosition rather than read back from the control,
            // so outside changes to Location during the animation are overwritten.
            float xx = currentPosition.x;
            if (direction == 1) {
                xx += speed * deltaTime;
                isActive = xx < targetPosition.x;
            } else {
                xx -= speed * deltaTime;
                isActive = xx > targetPosition.x;
            }
            currentPosition.x = xx;
            JQ.SetPosition(control, "x", xx);
            if (!isActive) {
                currentPosition = targetPosition;
                JQ.SetPosition(control, "x", targetPosition.x);
            }

        } else if (operation == "move y") {
            float yy = currentPosition.y;
            if (direction == 1) {
                yy += speed * deltaTime;
                isActive = yy < targetPosition.y;
            } else {
                yy -= speed * deltaTime;
                isActive = yy > targetPosition.y;
            }
            currentPosition.y = yy;
            JQ.SetPosition(control, "y", yy);
            if (!isActive) {
                currentPosition = targetPosition;
                JQ.SetPosition(control, "y", targetPosition.y);
            }
        }
        // The callback runs once, on the frame the animation finishes; cancelled ones never reach
        // this point because Update skips and removes them.
        if (!this.isActive && callBack != null) { callBack(); }
    }
}

public class Trigger : JQObject {
    public float time;

    private float _time = 0;
    public override void Loop(float deltaTime) {
        _time += deltaTime;
        if (_time >= this.time) { isActive = false; }
        if (!this.isActive && callBack != null) { callBack(); }
    }
}
