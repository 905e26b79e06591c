/*
 * Polls an HTC G-sensor once a second on a thread-pool timer and sets the screen orientation from
 * its tilt angles. The constructor tries to create the sensor. If that fails, it clears the config
 * flag and leaves GSensorExist false, so the Enable setter ignores every request. Setting Enable
 * to true starts the timer, which calls CheckStatus, and setting it to false disposes the timer.
 * Dispose and the finalizer both turn Enable off.
 */
using Microsoft.WindowsCE.Forms;
using System;
using System.Threading;
using GSensorSDK;

namespace SongBook
{
    public class HTCGSensorReader : IDisposable
    {
        /// <summary>
        /// Tolerance in degrees on each side of 90 and 270. For example, an AngleY of 100 falls
        /// inside 50..130, which gives Angle0.
        /// </summary>
        private const double angleDelta = 40;

        private HTCGSensor m_HTCGSensor;
        private bool m_GSensorExist;
        private bool m_bDisposed = false;
        private bool m_enable = false;

        private System.Threading.AutoResetEvent autoEvent;
        private System.Threading.TimerCallback timerDelegate;
        private System.Threading.Timer stateTimer;


        // This method is called by the timer delegate.
        public void CheckStatus(Object stateInfo)
        {
            HTCGSensorData sensorData = m_HTCGSensor.GetRawSensorData();

            double angleX = sensorData.AngleX;
            double angleY = sensorData.AngleY;


            try
            {
                 // The checks run in order and the first match wins: Y near 90, Y near 270, X near
                 // 270, then X near 90. If no range matches, the orientation is left unchanged.
                 // For example, AngleY 200 with AngleX 80 misses both Y ranges and selects
                 // Angle270.
                 if(angleY < (90 + angleDelta) && angleY > (90 - angleDelta))
                 {
                     Microsoft.WindowsCE.Forms.SystemSettings.ScreenOrientation = Microsoft.WindowsCE.Forms.ScreenOrientation.Angle0;
                     return;
                 }

                 if(angleY < (270+angleDelta) && angleY > (270-angleDelta))
                {

                    Microsoft.WindowsCE.Forms.SystemSettings.ScreenOrientation = Microsoft.WindowsCE.Forms.ScreenOrientation.Angle180;
                    return;
                }
                
                if(angleX < (270+angleDelta) && angleX > (270-angleDelta))
                {
                    Microsoft.WindowsCE.Forms.SystemSettings.ScreenOrientation = Microsoft.WindowsCE.Forms.ScreenOrientation.Angle90;
                    return;
                }

            
                if(angleX < (90+angleDelta) && angleX > (90-angleDelta))
                {
                    Microsoft.WindowsCE.Forms.SystemSettings.ScreenOrientation = Microsoft.WindowsCE.Forms.ScreenOrientation.Angle270;
                    return;
                }
            }
            catch (System.Exception)
            {
            }
        }



        public HTCGSensorReader()
        {
            try
            {
                m_HTCGSensor = new HTCGSensor();
            }
            catch (System.Exception)
            {
                // m_GSensorExist stays false, which turns the Enable setter into a no-op.
                Config.Instance.HTCGSensorUse = false;
                return;
            }
            m_GSensorExist = true;
        }



        public bool GSensorExist
        {
            get { return m_GSensorExist; }
        }


        private void EnableHTCGSensor()
        {
            autoEvent = new System.Threading.AutoResetEvent(false);
            timerDelegate = new TimerCallback(CheckStatus);
            // A due time of 0 runs the first check at once, then every 1000 ms.
            stateTimer = new Timer(timerDelegate, autoEvent, 0, 1000);
        }

        private void DisableHTCGSensor()
        {
            autoEvent.Set();
            autoEvent.WaitOne(1000, false);
            stateTimer.Dispose();
        }


        public bool Enable
        {
            get
            {
                return m_enable;
            }

            set
            {
                if (!m_GSensorExist)
                {
                    return;
                }
                // Only a real change of state acts, so setting true twice does not create a second
                // timer.
                if (m_enable != value)
                {
                    m_enable = value;

                    if (m_enable)
                    {
                        EnableHTCGSensor();
                        return;
                    }
                    else
                    {
                        DisableHTCGSensor();
                    }
                }
                return;
            }
		}


        ~HTCGSensorReader()
        {
            Dispose(false);
        }

        protected void Dispose(bool bDisposing)
        {
            if (m_bDisposed)
                return;
            // Goes through the Enable setter, so the timer is disposed only if it is running.
            Enable = false;
        }
        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

    }
}
