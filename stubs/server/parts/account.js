// Part of the server stand-in (see ../server.js): sign-in through the companion program (QR code,
// the phone's 4-digit code), the web API's PC login (password, SMS code), hello, sign-out, the
// account signed in elsewhere, the switch of server environment.
'use strict';
const crypto = require('crypto');

// The add-in's AES scheme for passwords sent to the web API (Utils.GetEncryptString).
const AES_TOKEN = 'RainClassroomAddinKeyPaddingAbcdefghijklmnopqrstuvwxyz0123456789';
function decrypt(cipher, key) {
  const add = 43 - key.length;
  const keyStr = add <= 0 ? key.slice(0, 43) : key + AES_TOKEN[add % AES_TOKEN.length].repeat(add);
  const keyBytes = Buffer.from(keyStr + '=', 'base64');
  const decipher = crypto.createDecipheriv('aes-256-cbc', keyBytes, keyBytes.subarray(0, 16));
  decipher.setAutoPadding(false);
  let plain = Buffer.concat([decipher.update(Buffer.from(cipher, 'base64')), decipher.final()]);
  const pad = plain[plain.length - 1];
  if (pad > 0 && pad <= 32) plain = plain.subarray(0, plain.length - pad);
  return plain.toString('utf8');
}

module.exports = (ctx) => {
  const { users, state, send, ok, fail, log } = ctx;
  ctx.decrypt = decrypt;
  state.logins = {};
  state.sms = {};
  state.reports = [];
  const plainPhone = (number) => String(number || '').replace(/^\+86/, '');
  const dropLogins = (ws) => { for (const id of Object.keys(state.logins)) if (state.logins[id].ws === ws) delete state.logins[id]; };

  function loginSuccess(ws, user, loginid) {
    ws.userId = user.id;
    dropLogins(ws);
    send(ws, { cmd: 'loginsuccess', userid: user.id, loginid, data: ctx.userJson(user, ws.host), updateversion: true });
  }

  Object.assign(ctx.companion, {
    login: (ws) => send(ws, { cmd: 'showlogin', switch: false, bluetooth: false }),
    relogin: (ws) => send(ws, { cmd: 'showlogin', switch: true, bluetooth: false }),
    // A login window asks for a code to scan: the connection to the server is made and a new
    // login id issued; its QR code is the address the phone opens.
    connectremote: (ws) => {
      send(ws, { cmd: 'remoteconnected', connected: true });
      const loginid = crypto.randomBytes(8).toString('hex');
      state.logins[loginid] = { ws, at: Date.now() };
      send(ws, { cmd: 'qrcode', loginid, expire: 60, qrcode: `${ctx.baseUrl(ws.host)}/stub/scan?loginid=${loginid}` });
    },
    closeremote: dropLogins,
    verifycode: (ws, msg) => {
      const login = state.logins[msg.ID];
      if (login && login.code && login.code === msg.Code) return loginSuccess(ws, login.user, msg.ID);
      send(ws, { cmd: 'verifycode', loginid: msg.ID, error: true });
    },
    hello: (ws, msg) => {
      const user = ctx.userOfToken(msg.auth || msg.connect_key);
      ws.userId = user && user.id === String(msg.userid || msg.user_id) ? user.id : undefined;
      log(ws.userId ? `hello from user ${ws.userId}` : 'hello with an unknown session');
    },
    logoff: (ws, msg) => {
      ws.userId = undefined;
      send(ws, { cmd: 'logout', userid: msg.userId });
    },
    switchconfigindex: (ws, msg) => { ws.configIndex = msg.configIndex; },
  });

  Object.assign(ctx.api, {
    'POST /pc/login/send_sms_login_code': (req, body) => {
      const phone = plainPhone(body.number);
      if (!/^1\d{10}$/.test(phone)) return fail(300401, 'Wrong phone number format');
      if (!users.some((u) => u.phone === phone)) return fail(300409, 'No account for this phone number');
      const code = String(crypto.randomInt(100000, 1000000));
      state.sms[phone] = { code, at: Date.now() };
      log(`SMS code for ${phone}: ${code}`);
      return ok(null);
    },
    'POST /pc/login/verify_pwd_login_pc': (req, body) => {
      const name = String(body.name || '');
      const user = body.type === 'E' ? users.find((u) => u.email && u.email === name) : users.find((u) => u.phone === plainPhone(name));
      if (!user) return fail(300409, 'No account');
      if (body.type === 'PC') {
        const sms = state.sms[user.phone];
        if (!sms || sms.code !== body.pwd || Date.now() - sms.at > 300000) return fail(300405, 'The code is wrong or expired');
        delete state.sms[user.phone];
      } else {
        const key = 'RainID' + (body.type === 'E' ? name.split('@')[0].replace(/\./g, '') : name);
        let plain = null;
        try { plain = decrypt(String(body.pwd || ''), key); } catch (e) { }
        if (plain !== user.password) return fail(300410, 'Wrong password');
      }
      return ok(ctx.userJson(user, req.host));
    },
    // The add-in's use report after a login (InstallationReporter).
    'POST /api/v3/report/collect': (req, body) => {
      state.reports.push(body);
      return ok(null);
    },
  });

  ctx.views.logins = () => Object.keys(state.logins).map((id) => ({ loginid: id, code: state.logins[id].code }));
  ctx.views.sms = () => state.sms;

  Object.assign(ctx.stub, {
    // The phone scans a login QR code (the newest when no loginid is given) as the user named by
    // id or phone (the first user when none). With code=1 the phone shows a 4-digit code to type
    // into the login window instead of signing in at once.
    'POST /stub/scan': (req, body) => {
      const ids = Object.keys(state.logins);
      const loginid = body.loginid || ids[ids.length - 1];
      const login = state.logins[loginid];
      if (!login) return fail(404, 'No such login id');
      const user = body.user ? users.find((u) => u.id === body.user || u.phone === body.user) : users[0];
      if (!user) return fail(404, 'No such user');
      if (String(body.code) === '1') {
        Object.assign(login, { user, code: String(crypto.randomInt(1000, 10000)) });
        log(`login code for ${loginid}: ${login.code}`);
        send(login.ws, { cmd: 'sendcode', loginid });
        return ok({ loginid, code: login.code });
      }
      loginSuccess(login.ws, user, loginid);
      return ok({ loginid });
    },
    // The account is signed in elsewhere: the add-in of that user is told.
    'POST /stub/kick': (req, body) => {
      const targets = ctx.connections().filter((ws) => ws.userId && (!body.user || ws.userId === body.user));
      targets.forEach((ws) => { send(ws, { cmd: 'forcelogout', userid: ws.userId }); ws.userId = undefined; });
      return ok({ count: targets.length });
    },
  });
};
