// Part of the server stand-in (see ../server.js): the user's settings saved through the web API
// (/api/ppt_config) and handed back with the user at login, what the companion program is told
// of them, the global config of the help window and the conflict prompt, and the version check
// with its download.
//
// Start data: --help-url URL, --help-tel "name,number" (again for more), --minip-qrcode text
// (the mini-program code, a picture drawn from the text), --conflict "add-in name" (again for
// more), --version x.y.z.w (the newest version of the add-in; without it the version the add-in
// runs is the newest) and --changelog text (its release notes).
'use strict';

module.exports = (ctx) => {
  const { opts, state, ok, fail } = ctx;
  const list = (value) => [].concat(value || []);
  state.configs = {};
  state.version = opts.version;
  const started = new Date().toISOString();

  // The user's saved settings go with the user to the add-in after a login.
  ctx.userExtras.push((user) => (state.configs[user.id] ? { PPT_Config_Data: state.configs[user.id] } : {}));

  Object.assign(ctx.api, {
    'POST /api/ppt_config': (req, body) => {
      const user = ctx.userOfRequest(req);
      if (!user || (body.UserID !== undefined && String(body.UserID) !== user.id)) return fail(401, 'Not signed in, please sign in again');
      if (body.op !== 'set_config') return fail(400, 'Unknown op ' + body.op);
      if (!body.data || typeof body.data !== 'object') return fail(400, 'No settings given');
      state.configs[user.id] = body.data;
      return ok(body.data);
    },
    // A global config entry: answered only when the stand-in was started with it.
    'GET /api/ppt_global_config/:key': (req, body, params) => {
      const tels = list(opts['help-tel']).map((t) => t.split(','));
      const data = {
        help_center_url: opts['help-url'],
        help_tel: tels.length ? Object.fromEntries(tels) : undefined,
        minip_qrcode_url: opts['minip-qrcode'] && `${ctx.baseUrl(req.host)}/minip_qrcode.png`,
        software_conflict_prompt: opts.conflict && list(opts.conflict),
      }[params.key];
      if (data === undefined) return fail(404, 'No config ' + params.key);
      return Object.assign(ok(data), { key: params.key, create_time: started, modify_time: started });
    },
    'GET /minip_qrcode.png': () => ctx.raw('image/png', ctx.png(String(opts['minip-qrcode']), 150)),
    // The newest add-in (plugins_type 1); the stand-in knows no other product.
    'POST /api/get_version_info': (req, body) => {
      if (String(body.plugins_type) !== '1') return fail(404, 'No such product');
      const Version = state.version || body.plug_in_ver;
      return Object.assign(ok(null), {
        Stable: { Version, LaunchDate: started, ChangeLog: opts.changelog || '', DownloadURL: ctx.baseUrl(req.host), important_info: '' },
        Beta: null,
      });
    },
    // The download address of the version check (DownloadURL + /download?version=the add-in's own):
    // the newest version as a file named by it. The stand-in has no installer; the file says so.
    'GET /download': (req, body) => {
      const version = state.version || body.version;
      return ctx.raw('application/octet-stream', `Stand-in download of the add-in, version ${version}: no installer.\n`,
        { 'Content-Disposition': `attachment; filename="setup-${version}.exe"` });
    },
  });

  // The companion program keeps what it is told of the settings for the connection's user.
  Object.assign(ctx.companion, {
    updateuserconf: (ws, msg) => { ws.userConfig = JSON.parse(msg.data); },
    updatelocalconfig: (ws, msg) => { ws.localConfig = JSON.parse(msg.data); },
    turnondanmuanim: (ws) => { ws.danmuAnim = true; },
    turnoffdanmuanim: (ws) => { ws.danmuAnim = false; },
  });
  ctx.views.settings = () => ({
    saved: state.configs,
    version: state.version || null,
    companion: ctx.connections().map((ws) => ({ userId: ws.userId, userConfig: ws.userConfig, localConfig: ws.localConfig, danmuAnim: ws.danmuAnim })),
  });

  // A new version of the add-in is released (an empty version: the add-in's own is the newest).
  ctx.stub['POST /stub/release'] = (req, body) => {
    state.version = body.version || undefined;
    return ok({ version: state.version || null });
  };
};
